public static class BankCurrencyPanel
{
    public enum PanelStyle
    {
        Small = 1,
        Big = 2
    }
}
