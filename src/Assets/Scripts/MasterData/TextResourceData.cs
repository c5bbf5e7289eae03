/*
 * Localized text table: each row holds a key and one string per supported language, and GetByKey
 * resolves a key to the string for the user's LanguageSetting. Every call scans the rows linearly.
 * When the text is missing, the key itself is returned, so missing text shows on screen as its key
 * instead of failing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MasterData
{
    public class TextResourceData : DataBase
    {
        public readonly string key;
        public readonly string jp;
        public readonly string en;
        public readonly string zh_tw;
        public readonly string zh_cn;
        public readonly string es;
        public readonly string fr;
        public readonly string ru;
        public readonly string de;
        public readonly string ko;
        public readonly string pt;
        public readonly string th;
        public readonly string ar;
    }

    public class TextResources : ManagerBase<TextResources, TextResourceData>
    {
        static Dictionary<string, int> index;

        public TextResources() : base("text_resources") { }

        /// <summary>
        /// キーに対応するテキストを出力する
        /// </summary>
        static public string GetByKey(string key)
        {
            var array = ToArray();
            // The language is read on every call, so a change to LanguageSetting takes effect on
            // the next lookup without any reload.
            var language = GameSystem.Instance.GetUserData().LanguageSetting;
            for (int i = 0; i < array.Length; i++)
            {
                // The first row with a matching key wins; any later row with the same key is never
                // read.
                if (array[i].key == key)
                {
                    string output = string.Empty;
                    // Language codes must match exactly, e.g. "jp" and not "ja"; an unknown code
                    // matches no case and leaves output empty.
                    switch (language)
                    {
                        case "en":
                            output = array[i].en;
                            break;
                        case "jp":
                            output = array[i].jp;
                            break;
                        case "es":
                            output = array[i].es;
                            break;
                        case "zh_cn":
                            output = array[i].zh_cn;
                            break;
                        case "zh_tw":
                            output = array[i].zh_tw;
                            break;
                        case "fr":
                            output = array[i].fr;
                            break;
                        case "ru":
                            output = array[i].ru;
                            break;
                        case "de":
                            output = array[i].de;
                            break;
                        case "ko":
                            output = array[i].ko;
                            break;
                        case "pt":
                            output = array[i].pt;
                            break;
                        case "th":
                            output = array[i].th;
                            break;
                        case "ar":
                            output = array[i].ar;
                            break;
                    }

                    // An empty or missing translation falls back to the key, not to English.
                    // Example: key COMMON_BUTTON_OK with an empty fr column shows COMMON_BUTTON_OK
                    // to French users.
                    if (string.IsNullOrEmpty(output))
                    {
                        return key;
                    }
                    return output;
                }
            }

            return key;     // 入っていない場合はキーを返します
        }
    }
}
