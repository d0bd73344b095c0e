/*
 * Checks the registration class Greca: a refused key writes neither the key file nor a registry
 * value, and a key file made from a wrong key does not pass. An anchor saved in UserSettings gives
 * the same Send code after a restart. Tests run one at a time by the assembly attribute, and the
 * third test deletes its key file in finally, so the first test's File.Exists check holds whatever
 * the order.
 */
using System.IO;
using Xunit;

namespace ProtocolServer.Tests
{
    public class RegistrationTests
    {
        private readonly string keyFile = Path.Combine("Data", "ProtocolServer.key");

        [Fact]
        public void RefusedKeyLeavesNoKeyFileNorRegistryValue()
        {
            Greca greca = new Greca(new UserSettings().IdAnchor);

            Assert.False(greca.CheckKey(greca.Send));
            Assert.False(greca.CheckKey(string.Empty));
            Assert.False(File.Exists(keyFile));
            Assert.Equal(string.Empty, Greca.LoadRegedit()["Greca"]);
        }

        [Fact]
        public void AnchorAndCodeSurviveRestart()
        {
            UserSettings userSettings = new UserSettings();
            Greca greca = new Greca(userSettings.IdAnchor);
            userSettings.IdAnchor = greca.IdAnchor;
            userSettings.Save();

            UserSettings restarted = new UserSettings();
            Assert.Equal(greca.IdAnchor, restarted.IdAnchor);
            Assert.Equal(greca.Send, new Greca(restarted.IdAnchor).Send);
        }

        [Fact]
        public void KeyFileOfWrongKeyDoesNotPass()
        {
            Greca greca = new Greca(new UserSettings().IdAnchor);
            greca.CreateKeyFile("1234-5678");
            try
            {
                Assert.True(File.Exists(keyFile));
                Assert.False(greca.CheckKeyFile());
            }
            finally
            {
                File.Delete(keyFile);
            }
        }
    }
}
