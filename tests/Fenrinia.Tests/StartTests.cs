namespace Fenrinia.Tests;

public class StartTests : DeviceFixture
{
    [Fact]
    public void SigningInWithTwoLotsShowsBothAndPickingOneReachesHome()
    {
        var screen = SignIn(lotRow: 1);
        Assert.Equal("Fenrinia.Droid.Modules.Panel.Activity", Screen);
        Assert.Contains("Calle Olivo #7", screen);
        Assert.Empty(Phone.Errors);
    }
}
