/*
 * Holds a mutable currency display setting (symbol, decimal place count, and the layouts for
 * positive and negative amounts), starts each instance from shared static defaults, and compares
 * instances by value over all four settings.
 */
#nullable enable

namespace Elnerex.Data
{
    public class CurrencyFormat : System.IEquatable<CurrencyFormat>
    {
        /// <summary>
        /// These get-only statics are the starting values for every new instance: an empty symbol
        /// and 2 decimal places.
        /// </summary>
        public static string DefaultCurrencySymbol { get; } = string.Empty;


        public static int DefaultDecimalPlaces { get; } = 2;


        public static PositiveCurrencyRepresentation DefaultPositiveRepresentation { get; } = PositiveCurrencyRepresentation.SymbolNumber;


        public static NegativeCurrencyRepresentation DefaultNegativeRepresentation { get; } = NegativeCurrencyRepresentation.ParenthesisSymbolNumber;


        public string Symbol { get; set; } = DefaultCurrencySymbol;
        
        public int DecimalPaces { get; set; } = DefaultDecimalPlaces;

        public PositiveCurrencyRepresentation PositiveRepresentation { get; set; } = DefaultPositiveRepresentation;

        public NegativeCurrencyRepresentation NegativeRepresentation { get; set; } = DefaultNegativeRepresentation;


        public override bool Equals(object? obj)
        {
            // The as cast turns null or any non-CurrencyFormat object into null, which the typed
            // Equals then rejects.
            return Equals(obj as CurrencyFormat);
        }

        public bool Equals(CurrencyFormat? other)
        {
            return other != null &&
                   Symbol == other.Symbol &&
                   DecimalPaces == other.DecimalPaces &&
                   PositiveRepresentation == other.PositiveRepresentation &&
                   NegativeRepresentation == other.NegativeRepresentation;
        }

        public override int GetHashCode()
        {
            // This combines the same four values that Equals compares, so equal instances hash
            // alike. All four are settable, so changing one after the instance is used as a hash
            // key changes its hash.
            return System.HashCode.Combine(Symbol, DecimalPaces, PositiveRepresentation, NegativeRepresentation);
        }
    }
}
