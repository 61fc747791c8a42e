/*
 * Lets tests change real files and registry keys and undo the change afterwards. FileRestore
 * records whether a file's folder existed and saves the file's bytes, then makes sure the folder
 * exists and deletes the file. Its Dispose writes the bytes back or deletes the file, and removes
 * the folder again if it created it and it is empty. RegistryRestore records the shortest missing
 * prefix of a key path and the key's values; its Dispose either deletes that prefix tree or
 * removes added values and writes the saved ones back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using Xunit;

// The tests share real files and registry keys: run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Libraries.Tests
{
    /// <summary>Puts back a file (and its folder) as it was before the test.</summary>
    sealed class FileRestore : IDisposable
    {
        readonly string _path;
        readonly byte[] _content;
        readonly bool _dirExisted;

        public FileRestore(string path)
        {
            _path = path;
            // Checked before CreateDirectory below, so Dispose knows whether the folder belongs to
            // this instance.
            _dirExisted = Directory.Exists(Path.GetDirectoryName(path));
            _content = File.Exists(path) ? File.ReadAllBytes(path) : null;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.Delete(path);
        }

        public void Dispose()
        {
            if (_content != null)
                File.WriteAllBytes(_path, _content);
            else
                File.Delete(_path);
            string dir = Path.GetDirectoryName(_path);
            // The folder goes only if this instance created it and nothing else was left in it.
            if (!_dirExisted && Directory.Exists(dir) && Directory.GetFileSystemEntries(dir).Length == 0)
                Directory.Delete(dir);
        }
    }

    /// <summary>Puts back the values of a registry key (or removes the key) as they were before the test.</summary>
    sealed class RegistryRestore : IDisposable
    {
        readonly RegistryKey _hive;
        readonly string _path;
        readonly Dictionary<string, object> _values;
        /// <summary>
        /// The first part of the path that was missing. For A\B\C where only A exists it is "A\B",
        /// so deleting that tree removes everything the test created below it; it stays null when
        /// every part exists.
        /// </summary>
        readonly string _firstMissing;

        public RegistryRestore(RegistryKey hive, string path)
        {
            _hive = hive;
            _path = path;
            // (Mono makes HKLM\Software when it is opened: look at the subkey names instead)
            string[] parts = path.Split('\\');
            // At i == 1 the parent is the hive itself (k is null). Each step looks for part i-1
            // among its parent's subkey names, ignoring case, and the loop stops at the first part
            // not found.
            for (int i = 1; i <= parts.Length && _firstMissing == null; i++)
            {
                string parent = string.Join("\\", parts, 0, i - 1);
                using (RegistryKey k = i == 1 ? null : hive.OpenSubKey(parent))
                    if (!Array.Exists((k ?? hive).GetSubKeyNames(), n => string.Equals(n, parts[i - 1], StringComparison.OrdinalIgnoreCase)))
                        _firstMissing = string.Join("\\", parts, 0, i);
            }
            using (RegistryKey key = hive.OpenSubKey(path))
            {
                // A missing key leaves _values null, which Dispose reads as "the key did not
                // exist".
                if (key == null)
                    return;
                _values = new Dictionary<string, object>();
                foreach (string name in key.GetValueNames())
                    _values[name] = key.GetValue(name);
            }
        }

        public void Dispose()
        {
            if (_values == null)
            {
                _hive.DeleteSubKeyTree(_firstMissing, false);
                return;
            }
            using (RegistryKey key = _hive.CreateSubKey(_path))
            {
                // Values the test added are deleted first, then every saved value is written back.
                foreach (string name in key.GetValueNames())
                    if (!_values.ContainsKey(name))
                        key.DeleteValue(name);
                foreach (KeyValuePair<string, object> value in _values)
                    key.SetValue(value.Key, value.Value);
            }
        }
    }
}
