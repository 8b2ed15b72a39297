/*
 * Round-trips a directory tree through FileUtility.Compress and Decompress, and checks what
 * Decompress refuses and how IsValid filters by extension. Each test instance works in its own
 * temporary directory named from a fresh GUID, holding a .txt, a .lua and a .meta file, and
 * Dispose deletes that directory with all it holds.
 */
using System;
using System.IO;
using Xunit;

public class FileUtilityTests : IDisposable {
    readonly string dir = Path.Combine(Path.GetTempPath(), "fu" + Guid.NewGuid().ToString("N"));

    public FileUtilityTests() {
        Directory.CreateDirectory(Path.Combine(dir, "in/sub"));
        File.WriteAllText(Path.Combine(dir, "in/a.txt"), "A");
        File.WriteAllText(Path.Combine(dir, "in/sub/b.lua"), "B");
        File.WriteAllText(Path.Combine(dir, "in/sub/c.meta"), "C");
    }

    public void Dispose() {
        Directory.Delete(dir, true);
    }

    [Fact]
    public void CompressThenDecompressRestoresTheTreeLeavingOutFilteredFiles() {
        string zip = Path.Combine(dir, "p.zip");
        // The .meta argument names an extension to leave out, so c.meta is never stored.
        FileUtility.Compress(Path.Combine(dir, "in"), zip, ".meta");
        Assert.True(FileUtility.Decompress(zip, Path.Combine(dir, "out")));
        Assert.Equal("A", File.ReadAllText(Path.Combine(dir, "out/a.txt")));
        Assert.Equal("B", File.ReadAllText(Path.Combine(dir, "out/sub/b.lua")));
        Assert.False(File.Exists(Path.Combine(dir, "out/sub/c.meta")));
        // p.zip is rewritten with one empty file whose folder d/ has no entry of its own, so
        // Decompress must make the folder itself and still return true.
        using (var zs = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(File.Create(zip)))
            zs.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("d/e.txt"));   // no entry for d/
        Assert.True(FileUtility.Decompress(zip, Path.Combine(dir, "out")));
    }

    [Fact]
    public void DecompressRefusesEntriesClimbingOutAndMissingOrBrokenZips() {
        string zip = Path.Combine(dir, "evil.zip");
        using (var zs = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(File.Create(zip))) {
            zs.PutNextEntry(new ICSharpCode.SharpZipLib.Zip.ZipEntry("../x.txt"));
            zs.Write(new byte[] { 65 }, 0, 1);
        }
        // An entry whose name climbs out of the target with ../ makes Decompress return false, and
        // no x.txt appears beside the target.
        Assert.False(FileUtility.Decompress(zip, Path.Combine(dir, "out")));
        Assert.False(File.Exists(Path.Combine(dir, "x.txt")));

        Assert.False(FileUtility.Decompress(Path.Combine(dir, "missing.zip"), Path.Combine(dir, "out")));
        File.WriteAllText(Path.Combine(dir, "broken.zip"), "not a zip at all");
        // A missing file and a file that is not a zip both give false rather than an exception.
        Assert.False(FileUtility.Decompress(Path.Combine(dir, "broken.zip"), Path.Combine(dir, "out")));
    }

    [Fact]
    public void IsValidPassesAllWithoutFilterAndRejectsFilteredExtensions() {
        // With no extensions every name passes, .meta included; with a list, a name ending in a
        // listed extension fails.
        Assert.True(FileUtility.IsValid("x.meta"));
        Assert.False(FileUtility.IsValid("x.meta", ".meta", ".tmp"));
        Assert.True(FileUtility.IsValid("x.lua", ".meta"));
    }
}
