public class CrystalManager
{
}
