/*
 * Builds display text from one to three Data parts and a FormatType, and turns it into bytes for
 * the network. Each Data stores a localisation key or an id (hex land, item, player) rather than
 * the final string, so every machine resolves the text itself when GetText runs. The outer
 * Serialize writes the format, the extra id and a part count, then appends each part's own
 * Serialize output; Deserialize reads the same fields back in the same order. In single-player
 * development builds, GetText round-trips through the bytes first, so that path runs even offline.
 */
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Google2u;
using GridEditor;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The parts in m_Data are combined according to m_FormatType; the bytes written for them are the
/// same on every machine, but the text is resolved locally.
/// </summary>
public class OnlineText
{
    public FormatType m_FormatType = FormatType.None;
    public Data[] m_Data = null;
    /// <summary>
    /// QuestParam uses this value as the quest id. It is serialized for every format type, and only
    /// the one-part constructors set it.
    /// </summary>
    public int m_ExtraID; // store extra data we would like to send

    /// <summary>
    /// Only Deserialize uses this constructor; m_Data stays null until it fills it.
    /// </summary>
    public OnlineText()
    {
    }

    public class Data
    {
        /// <summary>
        /// The int value of each member is written to the wire, so the order must match on sender
        /// and receiver.
        /// </summary>
        public enum LocTable
        {
            None = 0,
            TextMisc,
            TextItem,
            TextCharacters,
            TextMenu,
        }

        /// <summary>
        /// The int value goes on the wire and selects which payload follows the header, so
        /// appending members is the only change that keeps existing ids stable.
        /// </summary>
        public enum Type
        {
            None = 0,                   // from the loc table

            POIDisplay,                 // point of interest name in UI
            POIDLocked,
            RealmDisplay,               // realm name from UI
            DevoteSanctum,
            TributeStoneHero,
            ItemDisplay,                // item name in UI
            CharacterName,              // character name in UI
            CharacterNameGained,        // your character name has gained message
            LastChaos,                  // last chaos message
            QuestHasFailed,             // quest has failed message
        }

        public Type m_Type;
        public LocTable m_LocTable = LocTable.TextMisc;
        /// <summary>
        /// With LocTable.None this holds literal text rather than a key, because GetLocText then
        /// returns it unchanged.
        /// </summary>
        public string m_StrID = String.Empty;           // the key from the loc tables
        public FTK_itembase.ID m_ItemID = FTK_itembase.ID.None; // item id for item id
        public FTKPlayerID m_PlayerID = FTKPlayerID.DefaultEnemy; // character id
        public HexLandID m_HexLand;
        public bool m_KeyInfoRichText;      // (KeyInfo RichText)

        public Data() { }

        public Data(string _str, bool _keyInfoRT = false, LocTable _loc = LocTable.TextMisc)
        {
            m_LocTable = _loc;
            m_Type = Type.None;
            m_KeyInfoRichText = _keyInfoRT;
            m_StrID = _str;
        }

        /// <summary>
        /// The object is unboxed by type, so _obj must be exactly a string, HexLandID, item ID or
        /// FTKPlayerID to match _type, or the cast throws. QuestHasFailed and LastChaos store
        /// nothing extra.
        /// </summary>
        public Data(Type _type, object _obj, bool _keyInfoRT = false, LocTable _loc = LocTable.TextMisc)
        {
            m_LocTable = _loc;
            m_Type = _type;
            m_KeyInfoRichText = _keyInfoRT;

            switch (m_Type)
            {
                case Type.None:
                    m_StrID = (string)_obj;
                    break;

                case Type.POIDisplay:
                case Type.POIDLocked:
                case Type.RealmDisplay:
                case Type.DevoteSanctum:
                case Type.TributeStoneHero:
                    m_HexLand = (HexLandID)_obj;
                    break;

                case Type.ItemDisplay:
                    m_ItemID = (FTK_itembase.ID)_obj;
                    break;

                case Type.CharacterName:
                case Type.CharacterNameGained:
                    m_PlayerID = (FTKPlayerID)_obj;
                    break;

                case Type.LastChaos:
                    break;
            }
        }

        /// <summary>
        /// The text is resolved from live game state when this is called: map POIs, item names,
        /// character stats or game definitions. The result depends on the reader's current world,
        /// not the sender's.
        /// </summary>
        public string GetText()
        {
            string str = string.Empty;

            switch (m_Type)
            {
                case Type.None:
                    {
                        str = GetLocText(m_LocTable, m_StrID);
                    }
                    break;

                case Type.POIDisplay:
                    {
                        str = m_HexLand.GetHexLand().GetPOI().GetPOIDisplayValue();
                    }
                    break;

                case Type.POIDLocked:
                    {
                        str = m_HexLand.GetHexLand().GetPOI().GetPoiLockedDisplayString();
                    }
                    break;

                case Type.DevoteSanctum:
                    {
                        // The direct cast assumes the hex's POI really is a sanctum; any other POI
                        // type throws InvalidCastException.
                        MiniHexSanctum sanc = (MiniHexSanctum)m_HexLand.GetHexLand().GetPOI();
                        str = MiniHexSanctum.GetModDisplay(sanc.m_ID, sanc.m_Grand, false);
                    }
                    break;

                case Type.TributeStoneHero:
                    {
                        HexLand hex = m_HexLand.GetHexLand();
                        MiniHexStoneHero sHero = (MiniHexStoneHero)m_HexLand.GetHexLand().GetPOI();
                        str = MiniHexStoneHero.GetTributeRewardString(sHero.m_StoneHeroType, hex.m_HexInfo.m_Realm, hex.m_HexInfo.m_StageIndex);
                    }
                    break;

                case Type.RealmDisplay:
                    {
                        str = m_HexLand.GetHexLand().GetRealmDisplayValue();
                    }
                    break;

                case Type.ItemDisplay:
                    {
                        str = FTKHub.Instance.GetItemDisplayName(m_ItemID);
                    }
                    break;

                case Type.CharacterName:
                    {
                        str = m_PlayerID.GetCow().m_CharacterStats.m_CharacterName;
                    }
                    break;

                case Type.CharacterNameGained:
                    {
                        string youHaveGainedStr = FTKHub.Localized<TextMisc>(FTK.TextMisc.STR_YouHaveGained);
                        // The localized string is used as a format pattern whose first slot takes
                        // the character name.
                        str = string.Format(youHaveGainedStr, m_PlayerID.GetCow().m_CharacterStats.m_CharacterName);
                    }
                    break;

                case Type.LastChaos:
                    {
                        str = GameLogic.Instance.GetGameDef().GetLastChaosWarning();
                    }
                    break;

                case Type.QuestHasFailed:
                    {
                        str = GameLogic.Instance.GetGameDef().GetQuestHasFailedMsg();
                    }
                    break;
            }

            // The rich-text wrap uses the story quest colour and runs after the type-specific
            // lookup, so it applies to every type.
            if (m_KeyInfoRichText)
            {
                str = FTKUI.GetKeyInfoRichText(VisualParams.Instance.m_ColorTints.m_StoryQuestColor, true, str);
            }

            return str;
        }

        /// <summary>
        /// Picks the localisation table by enum value. A value outside the enum, for example one
        /// read from bad bytes, reaches the default branch, which logs an error and returns the key
        /// unchanged.
        /// </summary>
        private static string GetLocText(LocTable _locTable, string _str)
        {
            switch (_locTable)
            {
                case LocTable.None:
                    return _str;

                case LocTable.TextMisc:
                    return FTKHub.Localized<TextMisc>(_str);

                case LocTable.TextItem:
                    return FTKHub.Localized<TextItems>(_str);

                case LocTable.TextCharacters:
                    return FTKHub.Localized<TextCharacters>(_str);

                case LocTable.TextMenu:
                    return FTKHub.Localized<TextMenu>(_str);

                default:
                    Debug.LogError("Error GetLocText " + _str);
                    return _str;
            }
        }

        // ----------- NETWORKING

        static private void SerializeString(byte[] _bytes, byte[] _strBytes, ref int _offset)
        {
            // Writes a 4-byte length before the raw bytes so DeserializeString knows how many
            // bytes to read back. Example: 7 string bytes take 11 bytes starting at _offset, and
            // _offset advances by 11.
            Protocol.Serialize(_strBytes.Length, _bytes, ref _offset);
            Array.Copy(_strBytes, 0, _bytes, _offset, _strBytes.Length);
            _offset += _strBytes.Length;
        }

        static private string DeserializeString(byte[] _bytes, ref int _offset)
        {
            int len;
            Protocol.Deserialize(out len, _bytes, ref _offset);
            // Rejects negative lengths and lengths that run past the end of the buffer before
            // allocating, so a bad length field cannot trigger a huge allocation or an
            // out-of-range copy.
            if (len < 0 || len > _bytes.Length - _offset)
            {
                throw new ArgumentOutOfRangeException("_bytes", "string length exceeds available data");
            }
            byte[] strBytes = new byte[len];
            Array.Copy(_bytes, _offset, strBytes, 0, len);
            _offset += len;

            // The inner bytes are themselves a Photon-serialized string, matching
            // Protocol.Serialize(m_StrID) on the sending side.
            string str = (string) Protocol.Deserialize(strBytes);
            return str;
        }

        /// <summary>
        /// Returns only the type-specific payload, and its layout must match DeserializeFormatData
        /// case by case. LastChaos, QuestHasFailed and any unlisted type return null, which means
        /// no payload.
        /// </summary>
        private byte[] SerializeFormatData()
        {
            int offset = 0;

            switch (m_Type)
            {
                case Type.None:
                    {
                        byte[] strBytes = Protocol.Serialize(m_StrID);
                        // The 4 extra bytes hold the length prefix written by SerializeString.
                        byte[] bytes = new byte[4 + strBytes.Length]; // including length 4
                        SerializeString(bytes, strBytes, ref offset);

                        return bytes;
                    }
                case Type.POIDisplay:
                case Type.POIDLocked:
                case Type.RealmDisplay:
                case Type.DevoteSanctum:
                case Type.TributeStoneHero:
                    return HexLandID.Serialize(m_HexLand);

                case Type.ItemDisplay:
                    {
                        // An item id is sent as a single 4-byte int.
                        byte[] bytes = new byte[4];
                        Protocol.Serialize((int)m_ItemID, bytes, ref offset);

                        return bytes;
                    }

                case Type.CharacterName:
                case Type.CharacterNameGained:
                    return FTKPlayerID.Serialize(m_PlayerID);

                case Type.LastChaos:
                    break;
            }

            return null;
        }

        /// <summary>
        /// Reads exactly what SerializeFormatData wrote for the same m_Type, so m_Type must already
        /// have been read. Types with no payload consume no bytes and leave _offset unchanged.
        /// </summary>
        private void DeserializeFormatData(byte[] _bytes, ref int _offset)
        {
            switch (m_Type)
            {
                case Type.None:
                    {
                        m_StrID = DeserializeString(_bytes, ref _offset);
                    }
                    break;

                case Type.POIDisplay:
                case Type.POIDLocked:
                case Type.RealmDisplay:
                case Type.DevoteSanctum:
                case Type.TributeStoneHero:
                    {
                        m_HexLand = (HexLandID)HexLandID.Deserialize(_bytes, ref _offset);
                    }                             
                    break;

                case Type.ItemDisplay:
                    {
                        int itemID;
                        Protocol.Deserialize(out itemID, _bytes, ref _offset);
                        m_ItemID = (FTK_itembase.ID)itemID;
                    }
                    break;

                case Type.CharacterName:
                case Type.CharacterNameGained:
                    m_PlayerID = (FTKPlayerID)FTKPlayerID.Deserialize(_bytes, ref _offset);
                    break;

                case Type.LastChaos:
                    break;
            }
        }

        /// <summary>
        /// Layout: 4-byte type, 4-byte loc table, 2-byte rich-text flag, then the payload. Example:
        /// a Type.None part with 7 string bytes has an 11-byte payload and 21 bytes in total.
        /// </summary>
        public byte[] Serialize()
        {
            byte[] serializeFormatData = SerializeFormatData();

            byte[] bytes = new byte[4 + 4 + 2 + (serializeFormatData == null ? 0 : serializeFormatData.Length)];
            int offset = 0;
            Protocol.Serialize((int)m_Type, bytes, ref offset);
            Protocol.Serialize((int)m_LocTable, bytes, ref offset);
            // The flag is sent as a short: 1 for true, 0 for false.
            Protocol.Serialize((short)(m_KeyInfoRichText ? 1 : 0), bytes, ref offset);
            if (serializeFormatData != null)
            {
                Array.Copy(serializeFormatData, 0, bytes, offset, serializeFormatData.Length);
            }

            return bytes;
        }

        /// <summary>
        /// Reads the header fields in the order Serialize wrote them and advances the shared
        /// _offset, so the next part can start where this one ended.
        /// </summary>
        public void Deserialize(byte[] _bytes, ref int _offset)
        {
            int intVal;
            Protocol.Deserialize(out intVal, _bytes, ref _offset);
            m_Type = (Type)intVal;
            Protocol.Deserialize(out intVal, _bytes, ref _offset);
            m_LocTable = (LocTable)intVal;
            short shortVal;
            Protocol.Deserialize(out shortVal, _bytes, ref _offset);
            // Any non-zero value reads as true.
            m_KeyInfoRichText = shortVal == 0 ? false : true;

            DeserializeFormatData(_bytes, ref _offset);
        }
    }
    /// <summary>
    /// The int value is the first field of the serialized message, so the member order must stay
    /// stable.
    /// </summary>
    public enum FormatType
    {
        None = 0,                   // no format
        Format,                     // assume a format string format
        FormatItalic,               // italic
        PortraitMessageObjective,   // portrait message (data[0] - type, data[1] - title, data[2] - message)
        QuestParam,                 // evaluate params for questlogic for message text
    }

    // CLASS MEMBER FUNCTION

    public OnlineText(string _str, FormatType _format = FormatType.None, int _extraID = 0)
    {
        m_FormatType = _format;
        m_ExtraID = _extraID;

        m_Data = new Data[1];
        m_Data[0] = new Data(_str);
    }

    public OnlineText(Data _data, FormatType _format = FormatType.None, int _extraID = 0)
    {
        m_FormatType = _format;
        m_ExtraID = _extraID;

        m_Data = new Data[1];
        m_Data[0] = _data;
    }

    /// <summary>
    /// The two- and three-part constructors default to Format and leave m_ExtraID at 0.
    /// </summary>
    public OnlineText(Data _data0, Data _data1, FormatType _format = FormatType.Format)
    {
        m_FormatType = _format;

        m_Data = new Data[2];
        m_Data[0] = _data0;
        m_Data[1] = _data1;
    }

    public OnlineText(Data _data0, Data _data1, Data _data2, FormatType _format = FormatType.Format)
    {
        m_FormatType = _format;

        m_Data = new Data[3];
        m_Data[0] = _data0;
        m_Data[1] = _data1;
        m_Data[2] = _data2;
    }

    public string GetText()
    {
        // In multiplayer the text is resolved directly. In single-player development builds, a
        // serialize-deserialize round trip runs first, so any mismatch in the byte layout appears
        // without a network session.
        if (GameLogic.Instance.IsMultiplayer() == true)
        {
            return GetText2();    
        }
        else
        {
            if (FTKVersion.Instance.m_IsDevelopment == true)
            {
                // test serialization
                byte[] bytes = Serialize(this);
                OnlineText newOnText = (OnlineText)Deserialize(bytes);
                return newOnText.GetText2();
            }
            else
            {
                return GetText2();
            }
        }
    }

    /// <summary>
    /// Combines the parts by format type, and the format decides how many parts it reads. Format
    /// and FormatItalic use one argument when there are exactly two parts and read three parts for
    /// any other count. PortraitMessageObjective always reads three. Any unlisted format gives an
    /// empty string.
    /// </summary>
    private string GetText2()
    {
        switch (m_FormatType)
        {
            case FormatType.None:
                {
                    return m_Data[0].GetText();
                }

            case FormatType.Format:
            case FormatType.FormatItalic:
                {
                    string text = string.Empty;
                    if (m_Data.Length == 2)
                    {
                        text = string.Format(m_Data[0].GetText(), m_Data[1].GetText());
                    }
                    else
                    {
                        text = string.Format(m_Data[0].GetText(), m_Data[1].GetText(), m_Data[2].GetText());
                    }

                    if (m_FormatType == FormatType.FormatItalic)
                    {
                        // Italic output is wrapped in rich-text tags and ends with a line break.
                        return "<i>" + text + "</i>\r\n";
                    }
                    else
                    {

                        return text;
                    }
                }
            case FormatType.PortraitMessageObjective:
                {
                    return FTKUI.GetPortraitMessageObjectiveString(m_Data[0].GetText(), m_Data[1].GetText(), m_Data[2].GetText());
                }
            case FormatType.QuestParam:
                {
                    // m_ExtraID selects the quest whose message parameters fill the first part's
                    // format slots.
                    QuestLogicBase logic = GameLogic.Instance.GetQuestByID(m_ExtraID);
                    string str = string.Format(m_Data[0].GetText(), logic.GetMessageParams(false));
                    return str;
                }
        }

        return string.Empty;
    }

    // NETWORKING

    static public byte[] Serialize(System.Object questObj)
    {
        OnlineText onlineText = (OnlineText) questObj;

        List<byte[]> lstBytes = new List<byte[]>();
        int dataLen = 0;

        // Every part is serialized first so the total size is known before the buffer is
        // allocated.
        foreach (Data d in onlineText.m_Data)
        {
            byte[] bytes = d.Serialize();
            lstBytes.Add(bytes);
            dataLen += bytes.Length;
        }

        byte[] byteArray = new byte[4 + 4 + 4 + dataLen]; // format type + extraID + # of data
        int offset = 0;
        Protocol.Serialize((int)onlineText.m_FormatType, byteArray, ref offset);
        Protocol.Serialize(onlineText.m_ExtraID, byteArray, ref offset);
        Protocol.Serialize(lstBytes.Count, byteArray, ref offset);

        foreach (byte[] bts in lstBytes)
        {
            Array.Copy(bts, 0, byteArray, offset, bts.Length);
            offset += bts.Length;
        }

        return byteArray;
    }

    /// <summary>
    /// Parts carry no length prefix, so each Data.Deserialize must consume exactly its own bytes;
    /// otherwise every later part is read from the wrong offset.
    /// </summary>
    static public System.Object Deserialize(byte[] _bytes)
    {
        OnlineText onlineText = new OnlineText();

        int intVal;
        int offset = 0;
        Protocol.Deserialize(out intVal, _bytes, ref offset);
        onlineText.m_FormatType = (FormatType) intVal;
        Protocol.Deserialize(out onlineText.m_ExtraID, _bytes, ref offset);
        int count;
        Protocol.Deserialize(out count, _bytes, ref offset);
        // Negative counts and counts above the remaining byte count are rejected, which keeps the
        // array allocation bounded by the input size.
        if (count < 0 || count > _bytes.Length - offset)
        {
            throw new ArgumentOutOfRangeException("_bytes", "data count exceeds available data");
        }
        onlineText.m_Data = new Data[count];

        for (int i = 0; i < count; ++i)
        {
            onlineText.m_Data[i] = new Data();
            onlineText.m_Data[i].Deserialize(_bytes, ref offset);
        }

        return onlineText;
    }
}
