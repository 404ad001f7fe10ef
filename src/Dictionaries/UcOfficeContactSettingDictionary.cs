/*
 * Read-only contact-setting dictionary with the same layout: a map for lookups plus key and value
 * lists in matching order, read through the indexer, TryGetValue, ContainsKey and the
 * bounds-checked positional getters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Microsoft.Office.Uc;

namespace SolvaRia.IMProvider.Dictionaries;

[ClassInterface(ClassInterfaceType.None)]
[ComVisible(true)]
public class UcOfficeContactSettingDictionary : ContactSettingDictionary
{
    private readonly Dictionary<ContactSetting, object> _dictionary;
    private readonly List<ContactSetting> _keys;
    private readonly List<object> _values;

    public new ContactSetting[] Keys => _keys.ToArray();
    public new object[] Values => _values.ToArray();

    public new int Count => _dictionary.Count;

    public new object this[ContactSetting key]
    {
        get
        {
            // A key that is not present yields null because TryGetValue leaves the out value at
            // its default.
            _dictionary.TryGetValue(key, out var value);
            return value;
        }
    }

    internal UcOfficeContactSettingDictionary()
    {
        _dictionary = new Dictionary<ContactSetting, object>();
        _keys = new List<ContactSetting>();
        _values = new List<object>();
    }

    public new bool TryGetValue(ContactSetting key, [UnscopedRef] out object value)
    {
        return _dictionary.TryGetValue(key, out value);
    }

    /// <summary>
    /// Out-of-range indexes return ContactSetting.Invalid instead of throwing.
    /// </summary>
    public new ContactSetting GetKeyAt(int index)
    {
        if (index < 0)
            return ContactSetting.Invalid;
        if (index >= _keys.Count)
            return ContactSetting.Invalid;
        return _keys[index];
    }

    public new object GetValueAt(int index)
    {
        if (index < 0)
            return null;
        if (index >= _values.Count)
            return null;
        return _values[index];
    }

    public new bool ContainsKey(ContactSetting key)
    {
        return _dictionary.ContainsKey(key);
    }
}
