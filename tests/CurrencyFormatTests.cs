/*
 * Checks that CurrencyFormat compares by value. Equal fields give equality and equal hashes. A
 * symbol that differs only in case, a null and an object of another type all compare unequal.
 */
using Elnerex.Data;

public class CurrencyFormatTests
{
    [Fact]
    public void ValueEquality()
    {
        var a = new CurrencyFormat { Symbol = "eur", DecimalPaces = 3 };
        var b = new CurrencyFormat { Symbol = "eur", DecimalPaces = 3 };
        Assert.True(a.Equals((object)b));
        Assert.Equal(a.GetHashCode(), b.GetHashCode());
        Assert.False(a.Equals(new CurrencyFormat { Symbol = "EUR", DecimalPaces = 3 }));
        Assert.False(a.Equals((object)null));
        Assert.False(a.Equals("eur"));
    }
}
