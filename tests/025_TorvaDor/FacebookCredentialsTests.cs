using System.Collections.Generic;
using FacebookGraph;
using TorvaDor;
using Velneto.Tests.RESTUpload;
using Xunit;

namespace Velneto.Tests.TorvaDorGate
{
    /// <summary>Facebook credentials checked against the graph stand-in that FacebookGraphUrl points at.</summary>
    public class FacebookCredentialsTests
    {
        [Fact]
        public void ValidOnlyWhenTheGraphGivesTheClaimedUserForTheToken()
        {
            using (new GraphServer("http://127.0.0.1:18391/", new Dictionary<string, string> { { "token-ann", "1001" } }))
            {
                WebServicesFixture.SetAppSetting("FacebookGraphUrl", "http://127.0.0.1:18391");
                Assert.True(new FacebookCredentials("1001", "token-ann").Validate());

                // A token the graph accepts still fails when the id it returns is not the id
                // claimed.
                FacebookCredentials someoneElse = new FacebookCredentials("1002", "token-ann");
                Assert.False(someoneElse.Validate());
                Assert.Contains("does not match", someoneElse.ErrMsg);

                FacebookCredentials badToken = new FacebookCredentials("1001", "forged");
                Assert.False(badToken.Validate());
                Assert.Contains("Invalid OAuth access token.", badToken.ErrMsg);
            }
        }
    }
}
