public static class MayhemState
{
    public const MayhemSystemState ON = MayhemSystemState.mayhem;
    public const MayhemSystemState Easy = MayhemSystemState.mayhem;
    public const MayhemSystemState RestingState = MayhemSystemState.mayhem;
}
