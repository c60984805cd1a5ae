/*
 * Keeps a table of muted chats in the local database, one row per chat id and group flag, and
 * reports or changes whether a given chat is muted. The two-argument constructor binds an instance
 * to one chat. The parameterless one suits ChatsMute, since IsMute and SetMute would then use a
 * null id and a false flag. Each instance opens its own DB and should be disposed.
 */
using BRIMEVEL.AndroidApp.Teacher.Database;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BRIMEVEL.AndroidApp.Teacher.Helpers.DB_Helper
{
    public class ChatMute : IDisposable
    {
        public ChatMute(string chatId, bool isGroup)
        {
            _chatId = chatId;
            _isGroup = isGroup;
            db = new DB();
            db.CreateTable<Tbl_ChatMute>();
        }

        public ChatMute()
        {
            db = new DB();
            db.CreateTable<Tbl_ChatMute>();
        }

        public List<Tbl_ChatMute> ChatsMute()
        {
            try
            {
                return db.Table<Tbl_ChatMute>().ToList();
            }
            catch (Exception exc)
            { ErrorManager.AddLog(exc); }
            // Null, not an empty list, signals a read failure.
            return null;
        }

        public bool IsMute()
        {
            // Not wrapped in try, so a database error reaches callers of IsMute directly, although
            // Insert and Delete catch it.
            return db.Table<Tbl_ChatMute>().Any(x => x.ChatId == _chatId && x.IsGroup == _isGroup);
        }

        /// <summary>
        /// Returns true only when a row was actually added or removed; muting an already muted
        /// chat, or unmuting one that is not muted, returns false.
        /// </summary>
        public bool SetMute(bool mute)
        {
            if (mute) return Insert();
            else return Delete();
        }

        bool Insert()
        {
            try
            {
                if (IsMute())
                    return false;
                var c = new Tbl_ChatMute { ChatId = _chatId, IsGroup = _isGroup };
                return db.Insert(c) > 0;
            }
            catch (Exception exc) { ErrorManager.AddLog(exc); }
            return false;
        }
        bool Delete()
        {
            try
            {
                if (!IsMute())
                    return false;

                // Single throws when more than one row matches, and the catch turns that into
                // false.
                var c = db.Table<Tbl_ChatMute>().Single(x => x.ChatId == _chatId && x.IsGroup == _isGroup);
                return db.Delete(c) > 0;
            }
            catch (Exception exc) { ErrorManager.AddLog(exc); }
            return false;
        }

        string _chatId;
        bool _isGroup;
        DB db;
        public void Dispose()
        {
            try
            {
                db.Dispose();
                // Once cleared, later calls on this instance would use a null db.
                db = null;
            }
            catch (Exception exc)
            { ErrorManager.AddLog(exc); }
        }
    }
}
