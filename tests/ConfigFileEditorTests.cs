/*
 * Tests the settings editor on a fresh copy of the shipped settings in each test. One test sets,
 * removes and adds values, including a log4net appender, then saves and rereads them from the
 * file. The other shows that the proxy address is read only while the proxy is enabled, and that
 * emptying or deleting it clears it.
 */
using System.IO;
using Tordelor.InfoBoxWebClient.Helpers.Tools;
using Xunit;

namespace InfoBoxWebClient.Tests
{
    public class ConfigFileEditorTests
    {
        private static ConfigFileEditorWebClient Editor(TempFolder temp)
        {
            string path = temp.Combine("c.config");
            // Each test edits its own copy, so the shipped file never changes.
            File.Copy(TestData.ShippedConfigPath, path);
            return new ConfigFileEditorWebClient(path);
        }

        [Fact]
        public void SetAddsNewEntriesRemovesOnEmptyAndKeepsValueWithoutSetAlways()
        {
            using (var temp = new TempFolder())
            {
                var editor = Editor(temp);
                editor.SetConfigValue("Neu", "Wert", "1");
                // The false argument keeps an existing value, so the sender stays 12345 after the
                // reread.
                editor.SetConfigValue("Einsender", "Wert", "777", false);
                // An empty value removes the entry, so the reread falls back to the given default.
                editor.SetConfigValue("LogLevel", "Wert", string.Empty);
                // A new appender goes first under log4net, beside appenders that have children.
                editor.SetLog4NetAppenderConfigValue("NeuerAppender", "type", "log4net.Appender.ConsoleAppender");
                editor.SaveConfig();

                var reread = new ConfigFileEditorWebClient(temp.Combine("c.config"));
                Assert.Equal("1", reread.GetConfigValue("Neu"));
                Assert.Equal("12345", reread.GetConfigValue("Einsender"));
                Assert.Equal("fallback", reread.GetConfigValue("LogLevel", "Wert", "fallback"));
                // An unknown key reads as an empty string, not null.
                Assert.Equal(string.Empty, reread.GetConfigValue("Unbekannt"));
                Assert.Equal("log4net.Appender.ConsoleAppender", reread.GetLog4NetAppenderConfigValue("NeuerAppender", "type"));
            }
        }

        [Fact]
        public void ProxyAddressIsOnlyReadWhileTheProxyIsEnabled()
        {
            using (var temp = new TempFolder())
            {
                var editor = Editor(temp);
                editor.SetProxyConfigValue("ProxyAddress", "proxyaddress", "http://127.0.0.1:3128/");
                // The address is stored, but it reads empty while the proxy is disabled.
                Assert.Equal(string.Empty, editor.GetProxyConfigValue("ProxyAddress", "proxyaddress"));
                editor.SetProxyConfigValue("ProxyEnable", "enabled", "True");
                Assert.Equal("http://127.0.0.1:3128/", editor.GetProxyConfigValue("ProxyAddress", "proxyaddress"));
                // An emptied address drops the attribute; a new one is added again.
                editor.SetProxyConfigValue("ProxyAddress", "proxyaddress", string.Empty);
                editor.SetProxyConfigValue("ProxyAddress", "proxyaddress", "http://127.0.0.1:3129/");
                Assert.Equal("http://127.0.0.1:3129/", editor.GetProxyConfigValue("ProxyAddress", "proxyaddress"));
                // Deleting the attribute empties the address again, even with the proxy enabled.
                editor.DeleteProxyAdressAttribute();
                Assert.Equal(string.Empty, editor.GetProxyConfigValue("ProxyAddress", "proxyaddress"));
            }
        }
    }
}
