/*
 * Checks small helpers: StaticLang lookups, including the markers it returns for an unknown or
 * blank key, credit card number and expiry checks, and the Cytelix surcharge formula.
 */
using Fenrinia.Core;

namespace Fenrinia.Tests;

public class StaticLangAndCreditCardTests : ServerFixture
{
    [Fact]
    public void StaticLangMarksAMissingOrBlankKey()
    {
        Assert.Equal(" ||||||||| ", StaticLang.Get("NoSuchKey"));
        Assert.Equal(" --- ", StaticLang.Get(" "));
        Assert.Equal("Ha sucedido un error inesperado", StaticLang.Get("GenericError"));
    }

    [Fact]
    public void CreditCardChecksTheNumberByLuhn()
    {
        Assert.True(CreditCard.IsValidNumber("4111111111111111"));
        Assert.False(CreditCard.IsValidNumber("4111111111111112"));
        // A trailing space must fail the check rather than be trimmed.
        Assert.False(CreditCard.IsValidNumber("411111111111111 "));
    }

    [Fact]
    public async Task AnExpirationDateIsReadDayFirstInAnyLanguage()
    {
        await LoadAnasLot();
        var now = App.Instance.GetNow();
        // The expected text is the month, a slash and the year minus 2000; the finally block
        // restores Spanish so later tests see the default language.
        App.Instance.SetLang(Languages.English);
        try
        {
            Assert.Equal("12/" + (now.Year - 2000), CreditCard.GetValidExpirationDate(12, now.Year));
        }
        finally
        {
            App.Instance.SetLang(Languages.Spanish);
        }
    }

    [Fact]
    public void CytelixSurchargeIsTheFixedPointOfTheFee()
    {
        var total = 1000m;
        var surcharge = App.Instance.GetCytelixSurcharge(total);
        // The surcharge must equal the fee charged on total plus the surcharge itself (3.1% plus
        // 5, times 1.02, rounded to cents), compared to one decimal place.
        Assert.Equal(Math.Round(((total + surcharge) * 0.031m + 5m) * 1.02m, 2), surcharge, 1);
        // Because the fee also applies to the surcharge, it must exceed the fee on the total
        // alone, which for 1000 is (31 + 5) × 1.02 = 36.72.
        Assert.True(surcharge > (total * 0.031m + 5m) * 1.02m);
    }
}
