/*
 * Packs a directory tree into a zip archive and unpacks a zip archive into a directory, using
 * SharpZipLib streams. Compress opens the output stream and hands it to the recursive CreateZip,
 * which writes one entry per folder and per file that IsValid accepts. Decompress reads entries
 * one at a time and rejects any entry that would land outside the target folder. It reports
 * failure by logging and returning false instead of throwing.
 */
using UnityEngine;

using System;
using System.IO;

using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;
using ICSharpCode.SharpZipLib.BZip2;


static public class FileUtility {

    /// <summary>
    /// Returns true only when the file's extension is absent from filter, so filter lists
    /// extensions to skip. Path.GetExtension keeps the dot: with filter {".meta"}, "a.meta" gives
    /// index 0 and false, while "a.png" gives -1 and true. A null or empty filter accepts every
    /// file.
    /// </summary>
    public static bool IsValid(string file, params string[] filter) {
        if (filter == null || filter.Length == 0) return true;
        string extension = Path.GetExtension(file);
        return (Array.IndexOf(filter, extension) == -1);
    }

    /// <summary>
    /// Compress
    /// </summary>
    public static void Compress(string inputPath, string outputPath, params string[] filter) {
        if (File.Exists(outputPath)) {
            File.Delete(outputPath);
        }
        ZipOutputStream outputStream = new ZipOutputStream(File.Create(outputPath));
        try {
            // Level 9 is the strongest compression. Finish writes the archive's central directory.
            // Close in finally releases the file even when CreateZip throws, but the exception
            // still reaches the caller.
            outputStream.SetLevel(9);
            CreateZip(inputPath, outputStream, "", filter);
            outputStream.Finish();
        }
        finally {
            outputStream.Close();
        }
    }

    /// <summary>
    /// Walks one directory level and recurses into subfolders, with entryPath as the name prefix. A
    /// folder becomes an entry ending in "/" and that name is passed down, so b.txt inside sub is
    /// stored as "sub/b.txt". Folders are never filtered, so empty or fully filtered folders still
    /// get entries.
    /// </summary>
    private static void CreateZip(string inputPath, ZipOutputStream zipOutputStream, string entryPath = "", params string[] filter) {
        string[] fileSystemEntries = Directory.GetFileSystemEntries(inputPath);
        foreach (var item in fileSystemEntries) {
            string entryString = entryPath + Path.GetFileName(item);
            if (Directory.Exists(item)) {
                ZipEntry ent = new ZipEntry(entryString + "/");
                ent.DateTime = System.DateTime.Now;
                zipOutputStream.PutNextEntry(ent);
                zipOutputStream.Flush();
                CreateZip(item, zipOutputStream, ent.Name, filter);
            }
            else {
                if (!IsValid(item, filter)) continue;
                using (FileStream fileStream = File.OpenRead(item)) {
                    // The whole file is read into memory before its entry is written, so memory
                    // use grows with the largest file.
                    byte[] buffer = new byte[fileStream.Length];
                    fileStream.Read(buffer, 0, buffer.Length);
                    ZipEntry zipEntry = new ZipEntry(entryString);
                    zipEntry.DateTime = System.DateTime.Now;
                    zipEntry.Size = fileStream.Length;
                    fileStream.Close();
                    zipOutputStream.PutNextEntry(zipEntry);
                    zipOutputStream.Write(buffer, 0, buffer.Length);
                }
            }
        }
    }

    /// <summary>
    /// Decompress
    /// </summary>
    public static bool Decompress(string inputPath, string outputPath) {
        try {
            if (!Directory.Exists(outputPath)) {
                Directory.CreateDirectory(outputPath);
            }
            // rootPath ends with a separator so the prefix test below cannot match a sibling such
            // as "out2" when the root is "out". An entry named "../x.txt" resolves outside the
            // root and throws; the catch logs it and returns false, and files already extracted
            // stay in place.
            string rootPath = Path.GetFullPath(outputPath);
            if (!rootPath.EndsWith(Path.DirectorySeparatorChar.ToString())) {
                rootPath += Path.DirectorySeparatorChar;
            }
            Stream rawStream = File.OpenRead(inputPath);
            using (ZipInputStream zipInputStream = new ZipInputStream(rawStream)) {
                ZipEntry zipEntry = null;
                while ((zipEntry = zipInputStream.GetNextEntry()) != null) {
                    var filePath = Path.GetFullPath(Path.Combine(rootPath, zipEntry.Name));
                    if (!filePath.StartsWith(rootPath, StringComparison.Ordinal)) {
                        throw new IOException("Zip entry is outside of the output folder: " + zipEntry.Name);
                    }
                    if (zipEntry.IsDirectory) {
                        Directory.CreateDirectory(filePath);
                        continue;
                    }
                    // Parent folders are created here because an archive need not list directory
                    // entries before its files.
                    Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                    using (var unzipFileStream = File.Create(filePath)) {
                        byte[] buffer = new byte[1024];
                        while (true) {
                            var size = zipInputStream.Read(buffer, 0, buffer.Length);
                            if (size > 0) {
                                unzipFileStream.Write(buffer, 0, size);}
                            else { break; }
                        }
                    }
                }
            }

            return true;
        }
        catch (Exception ex) {
            Debug.LogError("FileUtility.Decompress: " + ex.ToString());
            return false;
        }
    }
}
