// Stand-in for AkBankManager (Wwise Unity integration, not available here): banks are counted by name as they are loaded
// and unloaded, and a bank stays loaded until each load has had its unload; nothing is read from disk.
using System.Collections.Generic;
using System.Linq;

public static class AkBankManager
{
	static readonly Dictionary<string, int> s_Banks = new Dictionary<string, int>();

	public static void LoadBank(string name, bool decodeBank, bool saveDecodedBank)
	{
		if (!AkSoundEngine.IsInitialized())
			return;
		int count;
		s_Banks.TryGetValue(name, out count);
		s_Banks[name] = count + 1;
	}

	public static void UnloadBank(string name)
	{
		int count;
		if (!s_Banks.TryGetValue(name, out count))
			return;
		if (count > 1)
			s_Banks[name] = count - 1;
		else
			s_Banks.Remove(name);
	}

	// stand-in's own: the names of the banks loaded now.
	public static IEnumerable<string> LoadedBanks
	{
		get { return s_Banks.Keys.ToArray(); }
	}

	internal static void Clear()
	{
		s_Banks.Clear();
	}
}
