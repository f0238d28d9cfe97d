/*
 * Translates short floating-text IDs into display strings for the language in the options or a
 * given language code. For "zh" and "ja" the matching localized table is tried first. Any miss
 * there, and every other language, falls back to the English table. If that misses too, the
 * upper-cased ID itself is returned. FloatingIDs exposes the English keys as the set of known IDs.
 */
using CardStuff.Utils;
using System.Collections.Generic;
using System.Linq;

namespace CardStuff.Card
{
    public static class Floatings
    {
        /// <summary>
        /// Reads the language from OptionsService.GetOrDefault() on every call, so a language
        /// change takes effect on the next lookup.
        /// </summary>
        public static string Translate(string id)
        {
            var lang = OptionsService.GetOrDefault().Language;
            return Translate(id, lang);
        }

        /// <summary>
        /// Lookups are case-sensitive on the ID. Example: ("tick", "ja") returns the Japanese
        /// entry; ("tick", "fr") skips both localized tables and returns "TICK"; ("foo", "zh")
        /// misses all three tables and returns "FOO". A null id throws from TryGetValue.
        /// </summary>
        public static string Translate(string id, string lang)
        {
            if (lang == "zh")
            {
                if (floatingsCN.TryGetValue(id, out var tr1))
                {
                    return tr1;
                }
            }
            else if(lang == "ja")
            {
                if (floatingsJP.TryGetValue(id, out var tr1))
                {
                    return tr1;
                }
            }

            if (floatingsEN.TryGetValue(id, out var tr2))
            {
                return tr2;
            }

            // ToUpper uses the current culture, so the fallback text for unknown IDs can vary with
            // the system culture.
            return id.ToUpper();
        }

        /// <summary>
        /// Mostly the key upper-cased. A key missing from a localized table still shows its English
        /// entry here, and these keys define FloatingIDs.
        /// </summary>
        private static IDictionary<string, string> floatingsEN = new Dictionary<string, string>
        {
            { "blocked", "BLOCKED" },
            { "tick", "TICK" },
            { "drop", "DROP" },
            { "equip", "EQUIP" },
            { "quick equip", "QUICK EQUIP" },
            { "retreat", "RETREAT" },
            { "zZzZzZ", "zZzZzZ" },
            { "wake up", "WAKE UP" },
            { "locked", "LOCKED" },
            { "immune", "IMMUNE" },
            { "interact", "INTERACT" },
            { "quick interact", "QUICK INTERACT" },
            { "slow interact", "SLOW INTERACT" },
            { "activate", "ACTIVATE" },
            { "deactivate", "DEACTIVATE" },
            { "unarmed", "UNARMED" },
            { "cancel attack", "CANCEL ATTACK" },
            { "trigger poison", "TRIGGER POISON" },
            { "lightning", "LIGHTNING" },
            { "re-use", "RE-USE" },
            { "wait", "WAIT" },
            { "prepare", "PREPARE" },
            { "quick prepare", "QUICK PREPARE" },
            { "fizzled", "FIZZLED" },
            { "unlucky", "UNLUCKY" },
            { "exert", "EXERT" },
            { "exert failed", "EXERT FAILED" },
            { "exit stealth", "EXIT STEALTH" },
            { "quick attack", "QUICK ATTACK" },
            { "slow attack", "SLOW ATTACK" },
            { "cast", "CAST" },
            { "quick cast", "QUICK CAST" },
            { "slow cast", "SLOW CAST" },
            { "shuffle", "SHUFFLE" },
            { "bonus", "BONUS" },
        };

        private static IDictionary<string, string> floatingsCN = new Dictionary<string, string>
        {
            { "blocked", "格挡" },
            { "tick", "嘀嗒" },
            { "drop", "放下" },
            { "equip", "装备" },
            { "quick equip", "快速装备" },
            { "retreat", "撤退" },
            { "zZzZzZ", "zZzZzZ" },
            { "wake up", "苏醒" },
            { "locked", "有锁" },
            { "immune", "免疫" },
            { "interact", "相互作用" },
            { "quick interact", "快速相互作用" },
            { "slow interact", "缓慢相互作用" },
            { "activate", "激活" },
            { "deactivate", "关闭" },
            { "unarmed", "徒手" },
            { "cancel attack", "取消攻击" },
            { "trigger poison", "触发中毒" },
            { "lightning", "闪电" },
            { "re-use", "重复使用" },
            { "wait", "等待" },
            { "prepare", "准备" },
            { "quick prepare", "快速准备" },
            { "fizzled", "失败" },
            { "unlucky", "不幸" },
            { "exert", "耗费" },
            { "exert failed", "耗费失败" },
            { "exit stealth", "退出隐身" },
            { "quick attack", "快速攻击" },
            { "slow attack", "缓慢攻击" },
            { "cast", "施法" },
            { "quick cast", "快速施法" },
            { "slow cast", "缓慢施法" },
            { "shuffle", "洗牌" },
            { "bonus", "红" },
        };

        private static IDictionary<string, string> floatingsJP = new Dictionary<string, string>{
            { "blocked", "ブロック" },
            { "tick", "タイマー進行" },
            { "drop", "放棄" },
            { "equip", "装備" },
            { "quick equip", "高速装備" },
            { "retreat", "撤退" },
            { "zZzZzZ", "zZzZzZ" },
            { "wake up", "覚醒" },
            { "locked", "ロック" },
            { "immune", "免疫" },
            { "interact", "操作" },
            { "quick interact", "高速使用" },
            { "slow interact", "後手使用" },
            { "activate", "使用" },
            { "deactivate", "無効化" },
            { "unarmed", "武器なし" },
            { "cancel attack", "攻撃失敗" },
            { "trigger poison", "毒が回る" },
            { "lightning", "感電" },
            { "re-use", "再使用" },
            { "wait", "待機" },
            { "prepare", "準備" },
            { "quick prepare", "高速準備" },
            { "fizzled", "不発" },
            { "unlucky", "不運" },
            { "exert", "発揮" },
            { "exert failed", "発揮失敗" },
            { "exit stealth", "隠密解除" },
            { "quick attack", "高速攻撃" },
            { "slow attack", "後手攻撃" },
            { "cast", "詠唱" },
            { "quick cast", "高速詠唱" },
            { "slow cast", "後手詠唱" },
            { "shuffle", "シャッフル" },
            { "bonus", "ボーナス" },
        };

        /// <summary>
        /// Static initializers run in textual order, so this must stay below floatingsEN; moved
        /// above it, the table would still be null and type initialization would fail.
        /// </summary>
        public static string[] FloatingIDs = floatingsEN.Keys.ToArray();
    }
}
