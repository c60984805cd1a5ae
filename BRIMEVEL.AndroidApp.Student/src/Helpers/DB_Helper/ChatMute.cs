/*
 * Keeps per-chat mute flags in the local Tbl_ChatMute table, where a chat is identified by the
 * pair of chat id and group flag given to the constructor. Each constructor makes sure the table
 * exists before anything reads it. SetMute sends the call to Insert or Delete, and both check
 * IsMute first, so muting adds at most one row per pair and unmuting only removes a row that
 * exists. Every method opens its own short-lived DB connection.
 */
using BRIMEVEL.AndroidApp.Student.Database;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BRIMEVEL.AndroidApp.Student.Helpers.DB_Helper
{
    public class ChatMute
    {
        #region ==========  Fields...

        private string _chatId;
        private bool _isGroup;
        #endregion

        #region ========== Constractor...

        public ChatMute(string chatId,bool isGroup)
        {
            _chatId = chatId;
            _isGroup = isGroup;

            // ایجاد ارتباط و جدول
            using var dbBase = new DB();
            dbBase.CreateTable<Tbl_ChatMute>();
        }

        /// <summary>
        /// Leaves the chat id null and the group flag false; ChatsMute is the method here that does
        /// not depend on them.
        /// </summary>
        public ChatMute()
        {
            using var dbBase = new DB();
            dbBase.CreateTable<Tbl_ChatMute>();
        }

        public List<Tbl_ChatMute> ChatsMute()
        {
            try
            {
                using var dbBase = new DB();
                return dbBase.Table<Tbl_ChatMute>().ToList();
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }

            // Reached only after a logged exception, so callers get null rather than an empty
            // list.
            return default;
        }

        public bool IsMute()
        {
            using var dbBase = new DB();
                return dbBase
                  .Table<Tbl_ChatMute>()
                  .Any(x => x.ChatId == _chatId && x.IsGroup == _isGroup);
        }

        #endregion

        #region ========== Main Methods...

        /// <summary>
        /// Returns true only when a row was actually added or removed; a call that matches the
        /// current state, such as muting a chat that is already muted, returns false.
        /// </summary>
        public bool SetMute(bool mute)
        {
            if (mute)
            {
                return Insert();
            }
            else
            {
                return Delete();
            }
        }

        /// <summary>
        /// ثبت اطلاعات جدول
        /// </summary>
        private bool Insert()
        {
            try
            {
                if (IsMute())
                    return false;

                var tbl = new Tbl_ChatMute()
                {
                    ChatId = _chatId,
                    IsGroup = _isGroup,
                };

                using var dbBase = new DB();
                return dbBase.Insert(tbl) > 0;
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }

            return false;
        }

        private bool Delete()
        {
            try
            {
                if (!IsMute())
                    return false;

                using var dbBase = new DB();
                // Single throws if more than one row matches the pair; that exception is logged
                // below and the method then returns false.
                var tbl = dbBase.Table<Tbl_ChatMute>().Single(x => x.ChatId == _chatId && x.IsGroup == _isGroup);
                return dbBase.Delete(tbl) > 0;
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }

            return false;
        }
        #endregion
    }
}
