/*
 * Round-trips one credential through CredentialUtil under a single target. Saving reports success,
 * and a read gives back the same user name and password. After removal, a read returns null and a
 * second removal reports false.
 */
using CredentialManagement;
using Xunit;

namespace ZalnoNo.Tests;

public class CredentialUtilTests
{
    [Fact]
    public void SignInSavesTheCredentialAndLogoutRemovesIt()
    {
        // as the login window saves it before signing in
        Assert.True(CredentialUtil.SetCredentials("calrolia", "dancer@example.com", "steps and beats", PersistanceType.LocalComputer));

        CredentialUtil.UserPass cred = CredentialUtil.GetCredential("calrolia");
        Assert.Equal("dancer@example.com", cred.userName);
        Assert.Equal("steps and beats", cred.password);

        // as logout removes it
        Assert.True(CredentialUtil.RemoveCredentials("calrolia"));
        Assert.Null(CredentialUtil.GetCredential("calrolia"));
        Assert.False(CredentialUtil.RemoveCredentials("calrolia"));
    }
}
