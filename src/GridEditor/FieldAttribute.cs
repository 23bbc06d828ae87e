/*
 * Declares attribute classes that attach metadata to types and members. Some carry no data and act
 * only as flags, while others store a lookup table and column, a function name, an enum start
 * value, enum labelling data, audio event filters, a property page name or a field reference name.
 * Two classes are named LookupString: the one in the GridEditor namespace names its table by Type,
 * the global one by a string. ModDisplayName resolves its display and tooltip text through
 * FTKHub.Localized when the attribute is constructed, and the "####" marker skips that step.
 */
using System;
using GridEditor;

/// <summary>
/// Attribute to apply on fields that need to be network synced on the server
/// </summary>
public class NetworkSyncValue : System.Attribute
{
}

/// <summary>
/// Attribute Flag for fields to be serialize when passing through network
/// </summary>
public class FTKSerialize : System.Attribute
{
}


/// <summary>
/// Holds no data, like the two attributes above, so only its presence on a target carries meaning.
/// </summary>
public class ExplicitSync : System.Attribute
{
}
/// <summary>
/// Attribute flag to generate property grid ui
/// </summary>
namespace GridEditor
{
    public class LookupString : System.Attribute
    {
        protected Type m_Table;
        protected string m_Column;
        protected bool m_AllowEmpty;

        /// <summary>
        /// Defaults to the "m_ID" column and allows an empty value unless the caller says
        /// otherwise.
        /// </summary>
        public LookupString(Type _table, string _column = "m_ID", bool _allowEmpty = true)
        {
            m_Table = _table;
            m_Column = _column;
            m_AllowEmpty = _allowEmpty;
        }

        /// <summary>
        /// Public read-write properties let usage sites set these as named arguments, for example
        /// AllowEmpty = false after the positional table type.
        /// </summary>
        public Type Table { get { return m_Table; } set { m_Table = value; } }
        public string Column { get { return m_Column; } set { m_Column = value; } }
        public bool AllowEmpty { get { return m_AllowEmpty; } set { m_AllowEmpty = value; } }
    }

    public class LocalizationTable : System.Attribute
    {
        public Type m_Table;

        public LocalizationTable(Type _table)
        {
            m_Table = _table;
        }
    }

    public class Calculated : System.Attribute
    {
        public string m_FuncName;

        public Calculated(string _funcName)
        {
            m_FuncName = _funcName;
        }
    }

    public class CalculatedRO : System.Attribute
    {
        public string m_FuncName;

        public CalculatedRO(string _funcName)
        {
            m_FuncName = _funcName;
        }
    }

    public class EnumStart : System.Attribute
    {
        public int m_EnumStart;

        public EnumStart(int _es)
        {
            m_EnumStart = _es;
        }
    }

    //m_FuncName links to a function in the inheritted instance
    public class FilterSelection : System.Attribute
    {
        public string m_FuncName;
        public FilterSelection(string _f)
        {
            m_FuncName = _f;
        }
    }

    public class EnumLabel : System.Attribute
    {
        public bool m_LastIsCount;
        public Type m_EnumType;
        public EnumLabel(Type _enumType, bool _lastIsCount)
        {
            m_EnumType = _enumType;
            m_LastIsCount = _lastIsCount;
        }
    }

    public class AudioEventCategory : System.Attribute
    {
        /// <summary>
        /// The constructor assigns all four fields, so these empty-string initializers never
        /// survive construction.
        /// </summary>
        public string m_Category = string.Empty;
        public string m_Prefix = string.Empty;
        public string m_Contain = string.Empty;
        public string m_Suffix = string.Empty;
        public AudioEventCategory(string _cat, string _prefix, string _contain = "", string _suffix = "")
        {
            // The category is always prefixed, so "Combat" is stored as "Events\Combat"; omitted
            // contain and suffix filters stay empty.
            m_Category = "Events\\" + _cat;
            m_Prefix = _prefix;
            m_Contain = _contain;
            m_Suffix = _suffix;
        }
    }
}

/// <summary>
/// Attribute to apply on ScrtObj to generate table that requires a index based
/// to be passed around the network
/// </summary>
public class IndexTable : System.Attribute
{
}

/// <summary>
/// Same shape as GridEditor.LookupString, but the table is identified by a name string rather than
/// a Type.
/// </summary>
public class LookupString : System.Attribute
{
    protected String m_Table;
    protected string m_Column;
    protected bool m_AllowEmpty;

    public LookupString(String _table, string _column = "m_ID", bool _allowEmpty = true)
    {
        m_Table = _table;
        m_Column = _column;
        m_AllowEmpty = _allowEmpty;
    }

    public String Table { get { return m_Table; } set { m_Table = value; } }
    public string Column { get { return m_Column; } set { m_Column = value; } }
    public bool AllowEmpty { get { return m_AllowEmpty; } set { m_AllowEmpty = value; } }
}

/// <summary>
/// AllowMultiple lets one target be listed on several pages, and Inherited = false keeps derived
/// classes from picking it up.
/// </summary>
[AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
public class PropertyPage : Attribute
{
    public string m_PageName;

    public PropertyPage(string _pageName)
    {
        m_PageName = _pageName;
    }
}

/// <summary>
/// AllowMultiple = false permits at most one override per target.
/// </summary>
[AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = false)]
public class GEFieldOverride : Attribute
{
    public string m_FieldRefName;

    public GEFieldOverride(string fieldRefName)
    {
        m_FieldRefName = fieldRefName;
    }
}

[AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
public class ModDisplayName : System.Attribute
{
    public string m_DisplayName;
    public string m_ToolTip;
    public ModType m_ModType;
    public bool m_Percent;

    /// <summary>
    /// Because attribute instances are built when reflection retrieves them, localization happens
    /// then. The "####" marker returns early, leaving the display name and tooltip null, m_ModType
    /// at its default and m_Percent false.
    /// </summary>
    public ModDisplayName(string _display, string _toolTip, ModType _modType, bool _percent = false)
    {
        if(_display == "####")
        {
            return;
        }
        m_DisplayName = FTKHub.Localized<Google2u.TextMisc>(_display);
        m_ToolTip = FTKHub.Localized<Google2u.TextInfo>(_toolTip);
        m_ModType = _modType;
        m_Percent = _percent;
    }

    /// <summary>
    /// This overload never sets m_ToolTip, so it stays null.
    /// </summary>
    public ModDisplayName(string _display, ModType _modType, bool _percent = false)
    {
        if (_display == "####")
        {
            return;
        }
        m_DisplayName = FTKHub.Localized<Google2u.TextMisc>(_display);
        m_ModType = _modType;
        m_Percent = _percent;
    }
}
