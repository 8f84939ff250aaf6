/*
 * Exercises the JSON tree: parsing with JsonNode.Load, walking with GetChild and SelectNode,
 * building trees in code, writing with ToJsonEscapedString and converting with ToXml. The
 * round-trip facts write a tree, load the text again and compare values, so a fault in either the
 * writer or the parser fails them.
 */
using Velneto.RetailPlatform.Json;
using Xunit;

namespace Velneto.Tests.Json
{
    public class JsonTests
    {
        /// <summary>
        /// Holds a string, a nested dictionary with a number and a boolean, a list of two
        /// dictionaries and a null. The path, XML and null-dropping asserts below depend on each of
        /// these.
        /// </summary>
        const string Sample = "{\"id\":\"42\",\"error\":{\"code\":190,\"ok\":false},\"items\":[{\"n\":\"a\"},{\"n\":\"b\"}],\"none\":null}";

        [Fact]
        public void LoadParsesDictionaryAndSelectNodeFollowsPath()
        {
            JsonDictionary root = JsonNode.Load(Sample) as JsonDictionary;

            Assert.NotNull(root);
            Assert.Equal("42", root.GetChild("id").ToString());
            Assert.True(((IJsonDictionary)root.GetChild("error")).ContainsKey("code"));
            // A bare index "1" and a bracketed "[0]" both pick a list entry, and a leading "//" is
            // accepted.
            Assert.Equal("b", root.SelectNode("items/1/n").ToString());
            Assert.Equal("a", root.SelectNode("items/[0]/n").ToString());
            Assert.Equal("b", root.SelectNode("//items/1/n").ToString());
            // Index 5 of a two-entry list gives null rather than throwing, and text that is not
            // JSON also loads as null.
            Assert.Null(root.SelectNode("items/5/n"));
            Assert.Null(JsonNode.Load("no brackets"));
        }

        [Fact]
        public void TreeBuiltInCodeWritesJsonThatLoadsBack()
        {
            JsonDictionary root = new JsonDictionary();
            root.AddChild("name", new JsonNode("kiosk"));
            root.AddChild("count", new JsonNode((object)3));
            root.AddChild("on", new JsonNode((object)true));
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // The double is added while the thread culture is de-DE, which formats 1.5 as "1,5".
            // The final assert checks that it still comes back as "1.5". The finally block
            // restores the culture so later tests are unaffected.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                root.AddChild("price", new JsonNode((object)1.5));
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
            root.PrettyPrint = false;

            string text = root.ToJsonEscapedString();
            IJsonDictionary back = (IJsonDictionary)JsonNode.Load(text);

            Assert.Equal("kiosk", back.GetChild("name").ToString());
            // Loaded values read back as text: the int 3 as "3" and the bool true as "true".
            Assert.Equal("3", back.GetChild("count").ToString());
            Assert.Equal("true", back.GetChild("on").ToString());
            Assert.Equal("1.5", back.GetChild("price").ToString());
        }

        [Fact]
        public void ToXmlMapsKeysListsAndDropsNulls()
        {
            string xml = JsonNode.Load(Sample).ToXml();

            Assert.StartsWith("<dictionary>", xml);
            Assert.Contains("<id>42</id>", xml);
            // The list becomes an element named after its key, holding one dictionary element per
            // entry. The null under "none" produces no element at all.
            Assert.Contains("<items><dictionary><n>a</n></dictionary>", xml);
            Assert.DoesNotContain("none", xml);
        }

        [Fact]
        public void BackslashInValueIsEscapedSoTheTextLoadsBack()
        {
            JsonDictionary root = new JsonDictionary();
            // Written raw, the trailing backslash would escape the closing quote. The asserts
            // check that it is doubled in the text, that writing the reloaded tree gives identical
            // text, and that the value reads back with single backslashes.
            root.AddChild("path", new JsonNode(@"C:\Temp\"));
            root.AddChild("name", new JsonNode("x"));

            string text = root.ToJsonEscapedString();
            JsonDictionary back = (JsonDictionary)JsonNode.Load(text);

            Assert.Contains(@"C:\\Temp\\", text);
            Assert.Equal("x", back.GetChild("name").ToString());
            Assert.Equal(text, back.ToJsonEscapedString());
            Assert.Equal(@"C:\Temp\", back.GetChild("path").ToString());
            // Load decodes the \n and \t escapes into a real newline and tab.
            Assert.Equal("a\nb\tc", ((JsonDictionary)JsonNode.Load("{\"t\":\"a\\nb\\tc\"}")).GetChild("t").ToString());
        }

        [Fact]
        public void RootListBuiltInCodeWritesItself()
        {
            JsonList list = new JsonList();
            list.AddChild(new JsonNode("a"));

            // A list built on its own, with no dictionary above it, writes its entries through
            // ToString.
            Assert.Contains("a", list.ToString());
        }
    }
}
