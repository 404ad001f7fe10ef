/*
 * Provides a COM-visible contact-information dictionary that pairs a hash map for key lookups with
 * two parallel lists that keep keys and values in insertion order. Entries are added only through
 * AddValue, and readers use the indexer, TryGetValue, ContainsKey or the index-based getters,
 * which fall back to Invalid or null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Microsoft.Office.Uc;

namespace SolvaRia.IMProvider.Dictionaries;

[ClassInterface(ClassInterfaceType.None)]
[ComVisible(true)]
public class UcOfficeContactInformationDictionary : ContactInformationDictionary
{
    private readonly Dictionary<ContactInformationType, object> _dictionary;
    private readonly List<object> _values;
    private readonly List<ContactInformationType> _keys;

    public new object[] Values => _values.ToArray();

    public new int Count => _dictionary.Count;

    public new ContactInformationType[] Keys => _keys.ToArray();

    public new object this[ContactInformationType key]
    {
        get
        {
            // A missing key leaves value at its default, so the indexer returns null rather than
            // throwing.
            _dictionary.TryGetValue(key, out var value);
            return value;
        }
    }

    internal UcOfficeContactInformationDictionary()
    {
        _dictionary = new Dictionary<ContactInformationType, object>();
        _values = new List<object>();
        _keys = new List<ContactInformationType>();
    }

    public new bool TryGetValue(ContactInformationType key, [UnscopedRef] out object value)
    {
        return _dictionary.TryGetValue(key, out value);
    }

    /// <summary>
    /// With three keys, indexes 0 to 2 return entries, while -1 or 3 return Invalid.
    /// </summary>
    public new ContactInformationType GetKeyAt(int index)
    {
        if (index < 0)
            return ContactInformationType.Invalid;
        if (index >= _keys.Count)
            return ContactInformationType.Invalid;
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

    public new bool ContainsKey(ContactInformationType key)
    {
        return _dictionary.ContainsKey(key);
    }

    internal void AddValue(ContactInformationType key, object val)
    {
        // A repeated key is ignored, so the first value is kept and both lists stay aligned with
        // the map's count.
        if (_dictionary.ContainsKey(key))
            return;
        _dictionary[key] = val;
        _keys.Add(key);
        _values.Add(val);
    }
}
