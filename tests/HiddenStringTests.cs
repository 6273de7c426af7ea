using Xunit;

public class HiddenStringTests
{
    [Fact]
    public void PlaceholderUntilTheGameBuilds()
    {
        Assert.True(true);
    }
}
