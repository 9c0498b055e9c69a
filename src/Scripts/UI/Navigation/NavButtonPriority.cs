public static class NavButtonPriority
{
    public const int Focus = 2;
    public const int Emphasize = 3;
}
