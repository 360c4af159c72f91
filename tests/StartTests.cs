using JalbeTra.ViewModels;
using Xunit;

public class StartTests
{
    [Fact]
    public void WithNoStoredTokenTheLauncherLandsOnLoginPage()
    {
        using var app = new RunningApp().Launch();
        app.WaitForLocation("//LoginPage");
        Assert.IsType<LoginViewModel>(app.Page.BindingContext);
    }
}
