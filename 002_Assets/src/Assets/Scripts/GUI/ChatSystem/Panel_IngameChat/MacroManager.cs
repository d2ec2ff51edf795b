/*
 * Stores named chat macro slots in PlayerPrefs, each slot holding a name and MACRO_COUNT strings,
 * all Base64-encoded. Slot n uses key "MACRO_SLOT_n" for its name and keys "MACRO_SLOT_n_0" to
 * "MACRO_SLOT_n_2" for its macros. Reads fall back to localized defaults when a key has never been
 * saved.
 */
using UnityEngine;
using System.Collections.Generic;

public class MacroManager : MonoBehaviour {
    private static MacroManager _singleton = new MacroManager();

    public const int MACRO_COUNT = 3;

    public static MacroManager get() {
        return _singleton;
    }

    /// <summary>
    /// macros must hold at least MACRO_COUNT entries. Only the first three are written.
    /// </summary>
    public void SaveMacro(int macroSlotNum, string slotName, List<string> macros)
    {
        PlayerPrefs.SetString(GetMacroSlotKey(macroSlotNum), Utility.EncodeBase64(slotName));
        for(int i = 0; i < MACRO_COUNT; i++)
        {
            PlayerPrefs.SetString(string.Format("{0}_{1}", GetMacroSlotKey(macroSlotNum), i), Utility.EncodeBase64(macros[i]));
        }
    }

    public string GetMacroName(int macroSlotNum)
    {
        // The default is encoded before decoding so stored and default values go through the same
        // path. Slot 0 defaults to "1 " followed by the localized "Slot".
        return Utility.DecodeBase64(PlayerPrefs.GetString(GetMacroSlotKey(macroSlotNum), Utility.EncodeBase64(string.Format("{0} {1}", macroSlotNum + 1, LocalizerUtility.Localized("Slot")))));
    }

    public List<string> GetMacroStrings(int macroSlotNum)
    {
        var macroList = new List<string>();
        for(int i = 0; i < MACRO_COUNT; i++)
            macroList.Add(Utility.DecodeBase64(PlayerPrefs.GetString(string.Format("{0}_{1}", GetMacroSlotKey(macroSlotNum), i), 
                Utility.EncodeBase64(LocalizerUtility.Localized(string.Format("Macro{0}", i + 1))))));
        return macroList;
    }

    private string GetMacroSlotKey(int slotNum)
    {
        return string.Format("{0}_{1}", "MACRO_SLOT", slotNum);
    }
}
