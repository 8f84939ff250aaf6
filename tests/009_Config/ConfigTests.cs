/*
 * Checks the static Cfg settings store across its kinds of config sets: plain and read-only XML
 * documents, a synced file, a folder of files, a stream, indirect and recovery sets, encryption on
 * save, path tokens, and unreadable files. Each fact builds a TestConfig fluently: Set declares a
 * set by name, class and path, File writes its text, and Load follows. The fact then reads and
 * writes values by backslash paths whose first part names the set. The Cfg collection keeps these
 * facts from running in parallel with one another over that shared static state.
 */
using System;
using System.IO;
using System.Threading;
using Velneto.RetailPlatform.Config;
using Xunit;

namespace Velneto.Tests.Config
{
    [Collection("Cfg")]
    public class ConfigTests
    {
        /// <summary>
        /// One Screen key holding Timeout 30 and Sound true. A path such as Kiosk\Screen reaches
        /// this key inside the file of the set named Kiosk.
        /// </summary>
        const string Doc = "<Configuration><Key Name=\"Screen\"><Value Name=\"Timeout\">30</Value><Value Name=\"Sound\">true</Value></Key></Configuration>";

        [Fact]
        public void SingleFileSetReadsWritesSavesAndReloads()
        {
            using (TestConfig t = new TestConfig().Set("Kiosk", "XmlDocConfigSet", @"{config}\Kiosk.xml").File("Kiosk.xml", Doc).Load())
            {
                Assert.Equal(30, Cfg.GetInt(@"Kiosk\Screen", "Timeout"));
                Assert.True(Cfg.GetBool(@"Kiosk\Screen", "Sound"));
                // Writing under Colors, which does not exist yet, succeeds and creates the key.
                // The reload and the file check that follow show it was saved to disk, not only
                // held in memory.
                Assert.True(Cfg.SetString(@"Kiosk\Screen\Colors", "Back", "#102030"));

                Cfg.ReloadConfigSet("Kiosk");

                Assert.Equal("#102030", Cfg.GetString(@"Kiosk\Screen\Colors", "Back"));
                Assert.Equal(new[] { "Colors" }, Cfg.GetSubKeyNames(@"Kiosk\Screen"));
                Assert.Contains("Colors", File.ReadAllText(t.PathOf("Kiosk.xml")));
            }
        }

        [Fact]
        public void DefaultsAreWrittenBackOnlyToFullSetsAndMissingValuesThrowWithoutDefault()
        {
            using (TestConfig t = new TestConfig()
                .Set("Full", "XmlDocConfigSet", @"{config}\Full.xml").File("Full.xml", Doc)
                .Set("Ro", "XmlDocConfigSet", @"{config}\Ro.xml", "ReadOnly").File("Ro.xml", Doc).Load())
            {
                // A missing value read with a default returns that default. In the full set the
                // default is also stored, so ValueExists turns true; in the ReadOnly set it is not
                // stored.
                Assert.Equal(5, Cfg.GetInt(@"Full\Screen", "Retries", 5));
                Assert.True(Cfg.ValueExists(@"Full\Screen", "Retries"));
                Assert.Equal(5, Cfg.GetInt(@"Ro\Screen", "Retries", 5));
                Assert.False(Cfg.ValueExists(@"Ro\Screen", "Retries"));
                Assert.False(Cfg.SetString(@"Ro\Screen", "Timeout", "1"));
                // Without a default, a missing value throws. For an unknown set name, GetString
                // returns null, or the default when one is given.
                Assert.ThrowsAny<Exception>(() => Cfg.GetInt(@"Ro\Screen", "Missing"));
                Assert.Null(Cfg.GetString(@"NoSuchSet\Screen", "Timeout"));
                Assert.Equal("x", Cfg.GetString(@"NoSuchSet\Screen", "Timeout", "x"));
            }
        }

        [Fact]
        public void SyncedSetSeesAChangeMadeToItsFileByAnotherWriter()
        {
            using (TestConfig t = new TestConfig().Set("Shared", "SyncedXmlDocConfigSet", @"{config}\Shared.xml").File("Shared.xml", Doc).Load())
            {
                Assert.Equal("30", Cfg.GetString(@"Shared\Screen", "Timeout"));
                // The pause of over a second lets the file's write time move clearly past the time
                // of the first read before the other writer changes the file.
                Thread.Sleep(1100);
                t.File("Shared.xml", Doc.Replace(">30<", ">45<"));

                Assert.Equal("45", Cfg.GetString(@"Shared\Screen", "Timeout"));
            }
        }

        [Fact]
        public void MultiplexedFolderMapsEachFileToTheTopOfTheKeyPath()
        {
            using (TestConfig t = new TestConfig().Set("Menus", "MultiplexedXmlConfigSet", @"{config}\menus", options: "nowatchfolder")
                .File(@"menus/Prints.xml", Doc)
                .File(@"menus/Books/Album.xml", "<Configuration><Value Name=\"Pages\">20</Value></Configuration>").Load())
            {
                // Each file in the folder becomes a key named by its path without the .xml
                // extension, so menus/Books/Album.xml is Menus\Books\Album, and the file's own
                // keys sit below that key.
                Assert.Equal("30", Cfg.GetString(@"Menus\Prints\Screen", "Timeout"));
                Assert.Equal("20", Cfg.GetString(@"Menus\Books\Album", "Pages"));
                Assert.True(Cfg.SetString(@"Menus\Books\Album", "Pages", "24"));
                // A write to a key that maps to no file fails instead of creating one.
                Assert.False(Cfg.SetString(@"Menus\NoFile", "Pages", "1"));

                Cfg.ReloadConfigSet("Menus");

                Assert.Equal("24", Cfg.GetString(@"Menus\Books\Album", "Pages"));
                Assert.Contains("24", File.ReadAllText(t.PathOf("menus/Books/Album.xml")));
            }
        }

        [Fact]
        public void StreamSetIsReadOnlyAndNeverWritesItsFile()
        {
            using (TestConfig t = new TestConfig().Set("Stream", "XmlStreamConfigSet", @"{config}\Stream.xml", "ReadOnly").File("Stream.xml", Doc).Load())
            {
                Assert.Equal("30", Cfg.GetString(@"Stream\Screen", "Timeout"));
                Assert.False(Cfg.SetString(@"Stream\Screen", "Timeout", "1"));
                // After the refused write, the file must still equal Doc character for character.
                Assert.Equal(Doc, File.ReadAllText(t.PathOf("Stream.xml")));
            }
        }

        [Fact]
        public void IndirectSetFollowsLocationOverrideToAnotherFolder()
        {
            using (TestConfig t = new TestConfig().Set("Moved", "IndirectLocationXmlDocConfigSet", @"{config}\Moved.xml"))
            {
                // t.PathOf is needed to build the override, so these files are written inside the
                // block before Load. The first file holds only a LocationOverride; the data of 30
                // lives in the file of the same name in the other folder.
                t.File("Moved.xml", "<Configuration LocationOverride=\"" + t.PathOf("other") + "\"/>")
                 .File("other/Moved.xml", Doc).Load();

                Assert.Equal("30", Cfg.GetString(@"Moved\Screen", "Timeout"));
            }
        }

        [Fact]
        public void RecoverySetRestoresItsBackupWhenTheFileIsCorrupt()
        {
            using (TestConfig t = new TestConfig().Set("Safe", "XmlDocRecoveryConfigSet", @"{config}\Safe.xml", options: "ExpectedKey=Screen,MinSize=10").File("Safe.xml", Doc).Load())
            {
                // Timeout is saved as 60, then the file is overwritten with text that is not XML.
                // Reading 60 after the reload, rather than 30 or an error, shows that the set fell
                // back to a copy taken at the save.
                Assert.True(Cfg.SetString(@"Safe\Screen", "Timeout", "60"));
                t.File("Safe.xml", "garbage");
                Cfg.ReloadConfigSet("Safe");

                Assert.Equal("60", Cfg.GetString(@"Safe\Screen", "Timeout"));
            }
        }

        [Fact]
        public void EncryptOnSaveWritesCipherTextThatLoadsBack()
        {
            using (TestConfig t = new TestConfig().Set("Secret", "XmlDocConfigSet", @"{config}\Secret.xml")
                .File("Secret.xml", "<Configuration EncryptOnSave=\"true\"/>").Load())
            {
                Assert.True(Cfg.SetString(@"Secret\Login", "Password", "hunter2"));
                Cfg.ReloadConfigSet("Secret");

                // After the save and reload, the plain value is absent from the file yet still
                // reads back through Cfg.
                Assert.DoesNotContain("hunter2", File.ReadAllText(t.PathOf("Secret.xml")));
                Assert.Equal("hunter2", Cfg.GetString(@"Secret\Login", "Password"));
            }
        }

        [Fact]
        public void PathAccessorExpandsNestedTokensAndLeavesNullAlone()
        {
            using (TestConfig t = new TestConfig().Load())
            {
                // Qualify returns null for null. {nested} expands to the nested folder under the
                // test directory, and {config} resolves to that directory itself.
                Assert.Null(PathAccessor.Qualify(null));
                Assert.Equal(Path.Combine(Path.Combine(t.Dir, "nested"), "a.xml"), PathAccessor.Qualify(@"{nested}\a.xml"));
                Assert.Equal(t.Dir, PathAccessor.GetPath("config"));
            }
        }

        [Fact]
        public void IndirectSetWhoseOverrideNamesItsOwnFolderLoadsIt()
        {
            using (TestConfig t = new TestConfig().Set("Moved", "IndirectLocationXmlDocConfigSet", @"{config}\Moved.xml"))
            {
                t.File("Moved.xml", "<Configuration LocationOverride=\"" + t.PathOf("other") + "\"/>")
                 .File("other/Moved.xml", Doc.Replace("<Configuration>", "<Configuration LocationOverride=\"" + t.PathOf("other") + "\">")).Load();

                Assert.Equal("30", Cfg.GetString(@"Moved\Screen", "Timeout"));
            }
        }

        [Fact]
        public void AFileThatDoesNotLoadIsNotReplacedByAWrite()
        {
            // The text stops inside an open Key element, so it is not well-formed XML.
            const string unreadable = "<Configuration><Key Name=\"Screen\">";
            using (TestConfig t = new TestConfig()
                .Set("Plain", "XmlConfigSet", @"{config}\Plain.xml").File("Plain.xml", unreadable)
                .Set("Stamped", "TimestampXmlConfigSet", @"{config}\Stamped.xml").File("Stamped.xml", unreadable).Load())
            {
                // Both set classes refuse the write, and the broken files stay exactly as they
                // were, so the unread settings are not replaced by a new document.
                Assert.False(Cfg.SetString(@"Plain\Screen", "Timeout", "5"));
                Assert.False(Cfg.SetString(@"Stamped\Screen", "Timeout", "5"));

                Assert.Equal(unreadable, File.ReadAllText(t.PathOf("Plain.xml")));
                Assert.Equal(unreadable, File.ReadAllText(t.PathOf("Stamped.xml")));
            }
        }
    }
}
