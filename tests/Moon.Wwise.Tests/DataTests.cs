/*
 * Checks the code that turns the generated SoundbanksInfo.json manifest into per-object media
 * data, along with the MurmurHash2 helpers, the byte-array hash cache, WAAPI JSON conversion and
 * the stored output-device settings. Several tests change process-wide static state: the
 * resolver's manifest path, WwiseMediaLookup.EditorResolver and Application.persistentDataPath.
 * They put it back in finally blocks, so a failing assertion does not leak into later tests. The
 * Wwise collection attribute makes xUnit run these classes one at a time rather than in parallel,
 * which that shared state requires.
 */
using System;
using System.IO;
using System.Text;
using Ak.Wwise.Manifest;
using UnityEngine;
using Xunit;

namespace Moon.Wwise.Tests
{
    [Collection("Wwise")]
    public class DataTests
    {
        static readonly string ManifestPath = Path.Combine(UnityEngine.Application.streamingAssetsPath, "Audio", "GeneratedSoundBanks", "SoundbanksInfo.json");

        /// <summary>
        /// Sets the static path only around the constructor. The resolver is expected to read the
        /// manifest while it is built, so restoring the old path right after still leaves it
        /// loaded. The finally puts the path back even when construction throws.
        /// </summary>
        static SoundbanksInfoMediaResolver ResolverFrom(string path)
        {
            var old = SoundbanksInfoMediaResolver.PathToSoundbanksInfo;
            SoundbanksInfoMediaResolver.PathToSoundbanksInfo = path;
            try { return new SoundbanksInfoMediaResolver(null); }
            finally { SoundbanksInfoMediaResolver.PathToSoundbanksInfo = old; }
        }

        [Fact]
        public void ResolverBuildsOneItemPerObjectOfTheManifestFile()
        {
            var resolver = ResolverFrom(ManifestPath);
            var footstep = Guid.Parse("{C0000000-0000-4000-8000-000000000001}");

            // The database keeps one entry per object in the fixture manifest, 14 in all.
            Assert.Equal(14, resolver.Database.Count);
            Assert.Equal("Play_Footstep", resolver.GetName(footstep));
            // This is the short id read from the manifest; HostTests expects the same number as
            // the Play_Footstep event id.
            Assert.Equal(1602358412u, resolver.GetShortId(footstep));
            // Comparing tuples checks all three numbers in one assertion and prints both tuples
            // when any of them differs.
            Assert.Equal((0.75f, 0.25f, 35.5f), (resolver.GetMaxDuration(footstep), resolver.GetMinDuration(footstep), resolver.GetMaxAttenuation(footstep)));
            var ambience = Guid.Parse("{C0000000-0000-4000-8000-000000000002}");
            // An object whose manifest entry has no duration or attenuation yields null, not zero.
            Assert.Null(resolver.GetMaxDuration(ambience));
            Assert.Null(resolver.GetMaxAttenuation(ambience));

            var grass = resolver.GetMediaInfo(Guid.Parse("{D0000000-0000-4000-8000-000000000002}"));
            // Switches and states carry the guid of their group as well as their own type.
            Assert.True(grass.MatchesType(WwiseObjectType.Switch));
            Assert.Equal(Guid.Parse("{D0000000-0000-4000-8000-000000000001}"), grass.GroupGuid);
            var calm = resolver.GetMediaInfo(Guid.Parse("{A1B2C3D4-0001-4000-8000-000000000003}"));
            Assert.Equal((WwiseObjectType.State, Guid.Parse("{A1B2C3D4-0001-4000-8000-000000000001}")), (calm.Type, calm.GroupGuid));
            var dialogue = resolver.GetMediaInfo(Guid.Parse("{E0000000-0000-4000-8000-000000000001}"));
            // Flags combine, so a dialogue event that is also a sequence has both bits set, while
            // an ordinary event has none.
            Assert.Equal(MediaItemFlags.IsDialogue | MediaItemFlags.IsSequence, dialogue.Flags);
            Assert.Equal(MediaItemFlags.None, resolver.GetMediaInfo(footstep).Flags);

            // Player_Speed is in both banks, the trigger only in the second, the bus only in the first.
            Assert.Equal(0b11ul, resolver.GetMediaInfo(Guid.Parse("{3B2C6D10-5E11-4F2A-9F3E-1A2B3C4D5E60}")).SoundBankOccuranceMask);
            // Bit n of the mask is set when bank n of the manifest lists the object: 0b11 is both
            // banks, 0b10 only the second, 0b01 only the first.
            Assert.Equal(0b10ul, resolver.GetMediaInfo(Guid.Parse("{F0000000-0000-4000-8000-000000000002}")).SoundBankOccuranceMask);
            Assert.Equal(0b01ul, resolver.GetMediaInfo(Guid.Parse("{1514A4D8-1DA6-412A-A17E-75CA0C2149F3}")).SoundBankOccuranceMask);

            // A guid absent from the manifest gives null for the name and 0 for the short id
            // instead of throwing.
            Assert.Null(resolver.GetName(Guid.NewGuid()));
            Assert.Equal(0u, resolver.GetShortId(Guid.NewGuid()));
        }

        [Theory]
        [InlineData(null)]
        [InlineData("Data/Missing.json")]
        public void ResolverWithoutAFileIsEmpty(string path)
        {
            var resolver = ResolverFrom(path);
            Assert.Empty(resolver.Database);
            Assert.Equal(0u, resolver.GetShortId(Guid.Parse("{C0000000-0000-4000-8000-000000000001}")));
        }

        [Fact]
        public void LookupAnswersFromThePreloadedEditorResolver()
        {
            // The manifest is parsed here so it can be handed to Initialize through a loader
            // delegate instead of a path.
            var parsed = ParsedSoundBanksInfo.FromJson(File.ReadAllText(ManifestPath));
            var resolver = ResolverFrom(null);
            var querying = false;
            // The loader records IsQuerying while it runs, so the next assertion checks that the
            // flag is raised during the load and lowered after it.
            resolver.Initialize(() => { querying = resolver.IsQuerying; return parsed; });
            Assert.True(querying && !resolver.IsQuerying);
            // EditorResolver is static, so the previous value is restored in finally and other
            // tests keep their resolver.
            var old = WwiseMediaLookup.EditorResolver;
            WwiseMediaLookup.EditorResolver = resolver;
            try
            {
                Assert.Equal("Stinger", WwiseMediaLookup.GetName(Guid.Parse("{F0000000-0000-4000-8000-000000000002}")));
                Assert.Equal(78360149u, WwiseMediaLookup.GetShortId(Guid.Parse("{F0000000-0000-4000-8000-000000000002}")));
            }
            finally { WwiseMediaLookup.EditorResolver = old; }

            // A lookup made before the hub starts has no manifest; the hub's start reads it.
            SoundbanksInfoMediaResolver.PathToSoundbanksInfo = null;
            // Initializing the shared resolver while the path is null leaves it without the
            // manifest, so the name lookup below is expected to give null.
            WwiseMediaLookup.SoundBanksInfoResolver.Initialize();
            Assert.Null(WwiseMediaLookup.GetName(Guid.Parse("{F0000000-0000-4000-8000-000000000002}")));
            // The using disposes the scene right after the single assertion that follows it.
            using (new TestScene())
                Assert.Equal("Stinger", WwiseMediaLookup.GetName(Guid.Parse("{F0000000-0000-4000-8000-000000000002}")));
        }

        [Theory]
        [InlineData("abcd", 0u, 646393889u)]
        [InlineData("hello", 0u, 3848350155u)]
        [InlineData("ab", 0u, 446775395u)]
        [InlineData("abc", 0u, 324500635u)]
        [InlineData("The quick brown fox jumps over the lazy dog", 0x9747b28cu, 495243318u)]
        public void MurmurHash2MatchesTheStandardAlgorithm(string text, uint seed, uint expected)
        {
            var data = Encoding.ASCII.GetBytes(text);
            // global:: forces the MurmurHash2 class in the global namespace, while the unqualified
            // name on the next line is looked up from the enclosing namespaces outward; both are
            // expected to give the same hash.
            Assert.Equal(expected, global::MurmurHash2.Hash(data, seed));
            Assert.Equal(expected, MurmurHash2.Hash(data, seed));
            // The overload without a seed must equal seed 0, so it is only compared on rows that
            // use that seed.
            if (seed == 0)
                Assert.Equal(expected, global::MurmurHash2.Hash(data));
        }

        [Fact]
        public void ReaderOverloadHashesTheNextBytes()
        {
            // Skipping the two leading bytes and hashing five must hash exactly "hello", matching
            // its row in the theory above, and must leave the reader on the first 'y'.
            using var reader = new BinaryReader(new MemoryStream(Encoding.ASCII.GetBytes("xxhelloyy")));
            reader.ReadBytes(2);
            Assert.Equal(3848350155u, MurmurHash2.Hash(reader, 5));
            Assert.Equal((byte)'y', reader.ReadByte());
        }

        [Fact]
        public void CachedHashIsReusedForTheSameArrayOnly()
        {
            // The cache is expected to key on the array instance, not its contents. After the
            // first byte of "hello" becomes 'j', the same array still returns the hash of "hello".
            // A clone of the changed bytes is a new array, so it gets a fresh hash of "jello".
            var cache = new CachedByteArrayHash();
            var data = Encoding.ASCII.GetBytes("hello");
            Assert.Equal(3848350155u, cache.GetHash(data));
            // HasTarget and IsSet both hold once a hash has been computed for an array.
            Assert.True(cache.HasTarget && cache.IsSet);
            data[0] = (byte)'j';
            Assert.Equal(3848350155u, cache.GetHash(data));
            Assert.Equal(global::MurmurHash2.Hash(data), cache.GetHash((byte[])data.Clone()));
        }

        class Args : WaapiJsonClassBase<Args>
        {
            public string @object;
            public int count;
        }

        [Fact]
        public void WaapiJsonRoundTrips()
        {
            var args = new Args { @object = "\\Events\\Play_Footstep", count = 3 };
            // Assigning to string uses a conversion the base class defines, which must produce the
            // same text as ToString.
            string json = args;
            Assert.Equal(args.ToString(), json);
            // The backslashes in the path and the integer must survive the trip through JSON
            // unchanged.
            var back = Args.Create(json);
            Assert.Equal((args.@object, args.count), (back.@object, back.count));
        }

        [Fact]
        public void PanningRuleIsStoredInTheOutputSettingsFile()
        {
            var old = Application.persistentDataPath;
            // A fresh directory under the temp folder means no settings file exists yet, so the
            // first load must give null.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            try
            {
                Assert.Null(WwiseOutputDeviceOverrideSettings.LoadOutputSettings());
                WwiseOutputDeviceOverrideSettings.SetPanningRule(AkPanningRule.AkPanningRule_Headphones);
                Assert.Equal(AkPanningRule.AkPanningRule_Headphones, WwiseOutputDeviceOverrideSettings.LoadOutputSettings().PanningRule);

                // Writes a file with a device id and the Headphones rule (value 1). Changing the
                // rule must then rewrite only the rule and keep device id 7.
                File.WriteAllText(WwiseOutputDeviceOverrideSettings.FilePath, "{\"Output\":{\"OutputDeviceId\":7,\"PanningRule\":1}}");
                WwiseOutputDeviceOverrideSettings.SetPanningRule(AkPanningRule.AkPanningRule_Speakers);
                var settings = WwiseOutputDeviceOverrideSettings.LoadOutputSettings();
                Assert.Equal((7u, AkPanningRule.AkPanningRule_Speakers), (settings.OutputDeviceId, settings.PanningRule));
            }
            finally
            {
                // The recursive delete removes the settings file written above before the static
                // path is put back.
                Directory.Delete(Application.persistentDataPath, true);
                Application.persistentDataPath = old;
            }
        }
    }
}
