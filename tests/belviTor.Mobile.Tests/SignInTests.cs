/*
 * A badge for an unknown card keeps the login screen and shows the server's message naming that
 * card, and a known badge on the same screen signs in and lands on the main panel.
 */
namespace belviTor.Mobile.Tests;

public class SignInTests
{
    [Fact]
    public async Task Badge_signs_a_known_worker_in_and_shows_the_servers_message_for_an_unknown_one()
    {
        await using var app = await TestApp.StartAsync();
        app.Open();

        await app.BadgeAsync("FFFF0000");
        app.WaitFor(() => Assert.Contains("Nie rozpoznano karty FFFF0000.", app.App.Markup));

        await app.BadgeAsync(TestApp.Jan);
        app.WaitFor(() => Assert.Contains("Witaj, Jan Kowalski", app.App.Markup));
        Assert.EndsWith("/main-panel", app.Navigation.Uri);
    }
}
