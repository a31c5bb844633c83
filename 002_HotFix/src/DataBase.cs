using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using UnityEngine;

/// <summary>
/// The config database Config.DatabaseName in the persistent data folder. Each table is named
/// after its cfg_* class and each column after a property of it. A missing file is made from the
/// SQL text p16.sql shipped inside this assembly. The database is not encrypted.
/// </summary>
public static class DataBase
{
    private static SqliteConnection _connection;

    /// <summary>
    /// Opens the database; a connection already open is kept.
    /// </summary>
    public static void Connect()
    {
        if (_connection != null)
            return;
        Directory.CreateDirectory(Application.persistentDataPath);
        string path = Path.Combine(Application.persistentDataPath, Config.DatabaseName);
        bool create = !File.Exists(path);
        _connection = new SqliteConnection("Data Source=" + path);
        _connection.Open();
        if (create)
        {
            using (var reader = new StreamReader(typeof(DataBase).Assembly.GetManifestResourceStream("p16.sql")))
            using (var command = _connection.CreateCommand())
            {
                command.CommandText = reader.ReadToEnd();
                command.ExecuteNonQuery();
            }
        }
    }

    public static void Close()
    {
        if (_connection != null)
        {
            _connection.Close();
            _connection = null;
        }
    }

    /// <summary>
    /// Every row of the table named after T, each column set on the property of the same name.
    /// </summary>
    public static List<T> TableAsList<T>() where T : new()
    {
        var list = new List<T>();
        using (var command = _connection.CreateCommand())
        {
            command.CommandText = "SELECT * FROM " + typeof(T).Name;
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    var row = new T();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        var property = typeof(T).GetProperty(reader.GetName(i));
                        if (property != null && !reader.IsDBNull(i))
                            property.SetValue(row, Convert.ChangeType(reader.GetValue(i), property.PropertyType));
                    }
                    list.Add(row);
                }
            }
        }
        return list;
    }

    public static Dictionary<K, T> TableAsDictionary<K, T>(Func<T, K> key) where T : new()
    {
        return TableAsList<T>().ToDictionary(key);
    }
}
