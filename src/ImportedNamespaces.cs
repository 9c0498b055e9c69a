namespace Assets.Scripts.Framework
{
}
