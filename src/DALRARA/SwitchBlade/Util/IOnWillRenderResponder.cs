namespace DALRARA.SwitchBlade.Util
{
	public interface IOnWillRenderResponder
	{
		void OnWillRender();
	}
}
