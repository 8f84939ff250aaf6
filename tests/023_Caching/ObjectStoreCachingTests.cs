using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using NorveRex.Caching;
using RpLinq2SqlRetailer;
using Velneto.RetailPlatform.CommonDefs;
using Velneto.RetailPlatform.ObjectServices;
using Xunit;

namespace Velneto.Tests.Caching
{
    /// <summary>
    /// Objects go into the cache serialized, so the type must be serializable.
    /// </summary>
    [Serializable]
    public class Album : IPersistentObject3
    {
        public string Title;
        public List<string> Deps = new List<string>();
        /// <summary>
        /// The live list is returned, so adding to Deps changes the dependencies without saving
        /// again.
        /// </summary>
        public List<string> Dependencies { get { return Deps; } }
        public bool DepedenciesCanChange { get { return true; } }
    }

    /// <summary>
    /// The object store as the services open it (new ObjectStore(false)), with the setting
    /// ImplDataType choosing the AppFabric-backed store, on the in-process cache, with no backup
    /// database (an empty connection string).
    /// </summary>
    [Collection("Cfg")]
    public class ObjectStoreCachingTests
    {
        /// <summary>
        /// The lifetime of 1500 ms is what the expiry test sleeps past.
        /// </summary>
        static TestConfig Settings()
        {
            return new TestConfig().Set("ObjectServices", "XmlDocConfigSet", @"{config}\ObjectServices.xml", "ReadOnly")
                .File("ObjectServices.xml", "<Configuration>" +
                    "<Value Name=\"ImplDataType\">NorveRex.Caching.ObjectStoreAppFabric, NorveRex.Caching</Value>" +
                    "<Value Name=\"DefaultConnectionString\"></Value>" +
                    "<Key Name=\"AppFabric\"><Key Name=\"Endpoints\"><Key Name=\"Server1\"><Value Name=\"HostName\">localhost</Value>" +
                    "<Value Name=\"CachePort\">22233</Value></Key></Key>" +
                    "<Key Name=\"Lifetime\"><Value Name=\"ObjectExpirationMsecs\">1500</Value></Key></Key>" +
                    "</Configuration>").Load();
        }

        [Fact]
        public void SavedObjectIsFoundByAnotherStoreAndUpdatesReachIt()
        {
            using (Settings())
            {
                ObjectStore writer = new ObjectStore(false);
                Album album = new Album { Title = "Summer" };
                string id = writer.Save("album", album, false).Id;

                // A second store sees the object only through the cache, so this checks what was
                // written there.
                Album loaded = (Album)new ObjectStore(false).Get(id);
                Assert.Equal("Summer", loaded.Title);
                // The instance that saved it hands back the very object it saved.
                Assert.Same(album, writer.Get(id));

                Album replacement = new Album { Title = "Autumn" };
                // The replacement keeps the id and reaches other stores.
                writer.ReplaceInMemoryObject(album, replacement);
                Assert.Equal("Autumn", ((Album)new ObjectStore(false).Get(id)).Title);
                Assert.Equal(id, new ObjectStore(false).GetRecord2(id).Id);
                // An unknown id gives null rather than throwing.
                Assert.Null(new ObjectStore(false).Get("no-such-id"));
            }
        }

        [Fact]
        public void LastModifiedIsTheLatestAcrossTheDependencies()
        {
            using (Settings())
            {
                ObjectStore store = new ObjectStore(false);
                Album book = new Album { Title = "book" };
                string bookId = store.Save("album", book, false).Id;
                DateTime bookOnly = store.LastModified(bookId);
                // The pause makes the two save times differ.
                Thread.Sleep(50);
                string photoId = store.Save("album", new Album { Title = "photo" }, false).Id;

                // The book is not saved again; its LastModified now follows the photo it depends
                // on.
                book.Deps.Add(photoId);

                Assert.True(store.LastModified(photoId) > bookOnly);
                Assert.Equal(store.LastModified(photoId), store.LastModified(bookId));
            }
        }

        [Fact]
        public void CachedObjectsExpireAfterTheConfiguredLifetime()
        {
            using (Settings())
            {
                string id = new ObjectStore(false).Save("album", new Album { Title = "t" }, false).Id;
                Assert.NotNull(new ObjectStore(false).Get(id));

                // 2000 ms is past the configured 1500 ms lifetime.
                Thread.Sleep(2000);

                Assert.Null(new ObjectStore(false).Get(id));
            }
        }

        [Fact]
        public void ObjRefDictionaryCopiesItsOwnKindWithoutSharingEntries()
        {
            Album album = new Album { Title = "a" };
            ObjRefDictionary<string, Album> original = new ObjRefDictionary<string, Album>();
            original.Add("cover", album);

            ObjRefDictionary<string, Album> copy = new ObjRefDictionary<string, Album>(original);
            // Removing from the copy leaves the original's entry in place.
            copy.Remove("cover");

            Assert.Same(album, new ObjRefDictionary<string, Album>(original)["cover"]);
            Assert.True(original.ContainsKey("cover"));
            Assert.Equal(0, copy.Count);
        }

        [Fact]
        public void NamedCacheKeepsRemovesAndClearsItems()
        {
            using (Settings())
            {
                ObjectCacheAppFabric cache = new ObjectCacheAppFabric("Retailer");
                cache.Save("RETAILER.1", "one");
                cache.Save("RETAILER.2", "two");

                Assert.Equal("one", new ObjectCacheAppFabric("Retailer").Get("RETAILER.1"));
                // Caches with different names keep separate keys.
                Assert.Null(new ObjectCacheAppFabric("Currency").Get("RETAILER.1"));
                Assert.True(cache.Remove("RETAILER.1"));
                Assert.Null(cache.Get("RETAILER.1"));
                Assert.True(cache.RemoveAll());
                Assert.Null(cache.Get("RETAILER.2"));
                // The null cache misses on every key.
                Assert.Null(new NullObjectCacheAppFabric("off").Get("RETAILER.2"));
            }
        }

        [Fact]
        public void ETagIsValidOnlyWithinOneSecondOfTheServerTime()
        {
            DateTime modified = new DateTime(2026, 1, 2, 12, 0, 0, DateTimeKind.Utc);
            CumulusETag etag = new CumulusETag("retailer-1", modified);

            Assert.Contains("retailer-1", etag.ToString());
            // 500 ms after the modified time is within one second and valid; 2 s is not.
            Assert.True(etag.CachedResourceIsValid(modified.AddMilliseconds(500)));
            Assert.False(etag.CachedResourceIsValid(modified.AddSeconds(2)));
        }

        [Fact]
        public void RetailerModelMapsTheFourteenTables()
        {
            // Only the mapping metadata is read, so the connection string is never opened.
            RetailerDbClassesDataContext db = new RetailerDbClassesDataContext("Data Source=(local);Initial Catalog=Retailer;Integrated Security=True");

            Assert.Equal(14, db.Mapping.GetTables().Count());
            Assert.Contains(db.Mapping.GetTables(), t => t.TableName == "dbo.ClientApplicationVersion");
        }

        [Fact]
        public void SavingAChangedObjectMovesItsLastModifiedTime()
        {
            using (Settings())
            {
                ObjectStore store = new ObjectStore(false);
                Album album = new Album { Title = "before" };
                string id = store.Save("album", album, false).Id;
                DateTime first = store.LastModified(id);
                Thread.Sleep(50);

                album.Title = "after";
                // Saving the same instance again updates the record under its existing id.
                store.Save("album", album, false);

                Assert.True(store.LastModified(id) > first);
            }
        }
    }
}
