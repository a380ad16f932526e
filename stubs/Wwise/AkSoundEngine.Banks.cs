// Stand-in for the Wwise sound engine: sound banks and file packages, read from the base path on disk.
using System.Collections.Generic;
using System.IO;

public static partial class AkSoundEngine
{
    static string s_basePath = "";
    static readonly Dictionary<string, uint> s_banks = new Dictionary<string, uint>();
    static readonly Dictionary<uint, string> s_packages = new Dictionary<uint, string>();
    static uint s_nextPackageId;

    public static AKRESULT SetBasePath(string basePath)
    {
        s_basePath = basePath;
        return AKRESULT.AK_Success;
    }

    static string BankFile(string name) => Path.Combine(s_basePath, name.EndsWith(".bnk") ? name : name + ".bnk");

    /// <summary>Loads a bank file from the base path: AK_FileNotFound when it is not there.</summary>
    public static AKRESULT LoadBank(string name, out uint bankId)
    {
        bankId = 0;
        if (!s_initialized) return AKRESULT.AK_NotInitialized;
        // Only the file's existence is checked, so a file that is not a valid bank still loads;
        // Wwise reads the bank and returns an error for bad content.
        if (!File.Exists(BankFile(name))) return AKRESULT.AK_FileNotFound;
        bankId = GetIDFromString(Path.GetFileNameWithoutExtension(name));
        s_banks[Path.GetFileNameWithoutExtension(name)] = bankId;
        Write($"LoadBank {name} ({bankId})");
        return AKRESULT.AK_Success;
    }

    public static AKRESULT UnloadBank(string name)
    {
        if (!s_initialized) return AKRESULT.AK_NotInitialized;
        if (!s_banks.Remove(Path.GetFileNameWithoutExtension(name))) return AKRESULT.AK_IDNotFound;
        Write($"UnloadBank {name}");
        return AKRESULT.AK_Success;
    }

    public static IReadOnlyCollection<string> LoadedBanks => s_banks.Keys;

    public static AKRESULT LoadFilePackage(string fileName, out uint packageId)
    {
        packageId = 0;
        if (!s_initialized) return AKRESULT.AK_NotInitialized;
        if (!File.Exists(Path.Combine(s_basePath, fileName))) return AKRESULT.AK_FileNotFound;
        packageId = ++s_nextPackageId;
        s_packages[packageId] = fileName;
        Write($"LoadFilePackage {fileName} ({packageId})");
        return AKRESULT.AK_Success;
    }

    public static AKRESULT UnloadAllFilePackages()
    {
        if (!s_initialized) return AKRESULT.AK_NotInitialized;
        s_packages.Clear();
        Write("UnloadAllFilePackages");
        return AKRESULT.AK_Success;
    }

    public static IReadOnlyCollection<string> LoadedPackages => s_packages.Values;
}
