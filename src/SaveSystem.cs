/*
 * Stores DataContainer.data as JSON in save.data under Application.persistentDataPath. LoadGame
 * falls back to a new Data, and writes it at once, when the file is missing, throws
 * ArgumentException while parsing, or parses to null.
 */
using UnityEngine;
using System;
using System.IO;

public static class SaveSystem {
    private static string filePath = Application.persistentDataPath + "/save.data";

    public static void SaveGame() {
        File.WriteAllText(filePath, JsonUtility.ToJson(DataContainer.data));
    }

    public static void LoadGame() {
        if (File.Exists(filePath)) {
            Data data = null;
            try {
                data = JsonUtility.FromJson<Data>(File.ReadAllText(filePath));
            } catch (ArgumentException) {
                data = null;
            }

            if (data != null) {
                DataContainer.data = data;
                return;
            }
        }
        DataContainer.data = new Data();
        SaveGame();
    }
}
