using Xunit;
using StringHelper = IO.WebServer.Helpers.String;

public class WebServerHelperTests
{
    [Fact]
    public void RequestPathLosesItsLeadingAndTrailingSlashes()
    {
        Assert.Equal("webserver/index.html", StringHelper.RemoveAllFromStart("///webserver/index.html", "/"));
        Assert.Equal("api/statistics", StringHelper.ReplaceLastOccurrence("api/statistics/", "/", ""));
        Assert.Equal("api", StringHelper.ReplaceLastOccurrence("api", "/", ""));
    }
}
