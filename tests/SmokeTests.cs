public class SmokeTests
{
    [Fact]
    public void Runs() => Assert.Equal(Elnerex.Data.NegativeCurrencyRepresentation.ParenthesisSymbolNumber, new Elnerex.Data.CurrencyFormat().NegativeRepresentation);
}
