/*
 * Holds the player's whisper-blocking options as four flags, plus a client-side map of blocked
 * nicknames to a level. LoadOptions reads the flags from the login result, creates an empty block
 * map and asks the server for the blocked names. AddBlockPlayer and RemoveBlockPlayer then edit
 * that map, so LoadOptions must run before them and before BlockPlayers. Property setters mark the
 * options dirty only on a real change, and SaveOptions sends them to the server only when dirty.
 */
using System.Collections.Generic;
using System.Linq;
using sylefen;
using UnityEngine;

public class WhisperBlockManager : MonoBehaviour {
    /// <summary>
    /// Bit values combined into the single option flag. For example, Any and Friend together make 1
    /// | 4 = 5.
    /// </summary>
    public class Option {
        public const int ANY = 1;
        public const int CLAN = 2;
        public const int FRIEND = 4;
        public const int COUPLE = 8;
    }

    static WhisperBlockManager _singleton = new WhisperBlockManager();

    private Dictionary<string, int>    _blockPlayersDictionary;

    private bool _any;
    private bool _clan;
    private bool _friend;
    private bool _couple;

    private bool _isDirty;

    public static WhisperBlockManager get() {
        return _singleton;
    }

    /// <summary>
    /// Returns a new list, so callers can iterate while the map changes.
    /// </summary>
    public List<KeyValuePair<string, int>> BlockPlayers()
    { 
        return _blockPlayersDictionary.ToList();
    }

    public bool Any {
        get {
            return _any;
        }
        set {
            if ( _any != value ) {
                _isDirty = true;
            }

            _any = value;
        }
    }

    public bool Clan {
        get {
            return _clan;
        }
        set {
            if ( _clan != value ) {
                _isDirty = true;
            }

            _clan = value;
        }
    }

    public bool Friend {
        get {
            return _friend;
        }
        set {
            if ( _friend != value ) {
                _isDirty = true;
            }

            _friend = value;
        }
    }

    public bool Couple {
        get {
            return _couple;
        }
        set {
            if ( _couple != value ) {
                _isDirty = true;
            }

            _couple = value;
        }
    }

    public void LoadOptions()
    {		
        int optionFlag = GameManager.Get().loginResult.optionFlag;
        Any = ( optionFlag & Option.ANY ) != 0;
        Clan = ( optionFlag & Option.CLAN ) != 0;
        Friend = ( optionFlag & Option.FRIEND ) != 0;
        Couple = ( optionFlag & Option.COUPLE ) != 0;

        // Replaces any previous map. Entries are added later via AddBlockPlayer.
        _blockPlayersDictionary = new Dictionary<string, int>();
        ClientManager.SendPacket(new Packet() {type = Packet.Type.REQUEST_BLOCK_NICS_REQ}, true);
        // Cleared last because the property setters above may have marked the freshly loaded
        // values as dirty.
        _isDirty = false;
    }

    /// <summary>
    /// Rebuilds the flag from all four properties and sends it only if any of them changed since
    /// the last load or save.
    /// </summary>
    public void SaveOptions() {
        if ( _isDirty == false ) {
            return;
        }

        Packet packet = new Packet();
        packet.type = Packet.Type.SET_OPTION_FLAG_REQ;

        SetOptionFlag directive = new SetOptionFlag();
        int flag = 0;
        flag |= Any ? Option.ANY : 0;
        flag |= Clan ? Option.CLAN : 0;
        flag |= Friend ? Option.FRIEND : 0;
        flag |= Couple ? Option.COUPLE : 0;
        directive.flag = flag;

        Utility.AppendValue( packet, directive );
        ClientManager.SendPacket( packet, true );
        _isDirty = false;
    }

    /// <summary>
    /// A nickname already present keeps its first level; later adds are ignored.
    /// </summary>
    public void AddBlockPlayer(string nickName, int level)
    {
        if (_blockPlayersDictionary.ContainsKey(nickName) == false)
        {
            _blockPlayersDictionary.Add(nickName, level);
        }
    }

    /// <summary>
    /// Removing a nickname that is not in the map does nothing.
    /// </summary>
    public void RemoveBlockPlayer(string nickName)
    {
        if(_blockPlayersDictionary.ContainsKey(nickName))
        {
            _blockPlayersDictionary.Remove(nickName);
        }
    }

}
