namespace Elnerex.Data
{
    /// <summary>
    /// Where the currency symbol stands against a positive number.
    /// </summary>
    public enum PositiveCurrencyRepresentation
    {
        SymbolNumber,
        SymbolSpaceNumber,
        NumberSymbol,
        NumberSpaceSymbol
    }

    /// <summary>
    /// Where the currency symbol stands against a negative number, and whether a leading minus or parentheses mark it.
    /// </summary>
    public enum NegativeCurrencyRepresentation
    {
        MinusSymbolNumber,
        MinusSymbolSpaceNumber,
        MinusNumberSymbol,
        MinusNumberSpaceSymbol,
        ParenthesisSymbolNumber,
        ParenthesisSymbolSpaceNumber,
        ParenthesisNumberSymbol,
        ParenthesisNumberSpaceSymbol
    }
}
