/*
 * Keeps chat messages in a local table so they can be shown and resent until the server accepts
 * them. A message is added by InsertLocalDB, which returns its local id; after the server accepts
 * it, SetSent marks it sent and records the server id, and GetUnsendChats finds those still
 * pending. Every method opens its own DB connection and swallows any exception, returning null, 0
 * or false instead, so callers must check these values.
 */
using System;
using System.IO;
using System.Linq;
using BRIMEVEL.AndroidApp.Student.Database;

namespace BRIMEVEL.AndroidApp.Student.Screens.ChatRoom
{
    class ChatLocalDB
    {
        /// <summary>
        /// Creating the table here lets the other methods assume it exists; a failure is silently
        /// ignored.
        /// </summary>
        public ChatLocalDB()
        {
            try
            {
                using (DB db = new DB())
                {
                    var table = db.CreateTable<Tbl_Chat>();
                }
            }
            catch { }
        }

        /// <summary>
        /// A fromId of 0 returns unsent messages from every sender; isGroup always filters.
        /// </summary>
        public System.Collections.Generic.List<Tbl_Chat> GetUnsendChats(long fromId, bool isGroup)
        {
            try
            {
                using (DB db = new DB())
                {
                    return db.Table<Tbl_Chat>().Where(x => (fromId == 0 || x.FromId == fromId) && !x.Sent
                    && x.IsGroup == isGroup
                  ).ToList();
                }
            }
            catch { return null; }
        }

        /// <summary>
        /// A non-null attachFile takes the place of the model's own attachment path; the row's Id
        /// is returned as the local id, and 0 means the insert failed.
        /// </summary>
        public long InsertLocalDB(Models.ChatRoom.ChatRoomModel chatItem, string attachFile = null)
        {
            try
            {
                using (DB db = new DB())
                {
                    Tbl_Chat chat = new Tbl_Chat
                    {
                        AttachedFile = attachFile == null ? chatItem.AttachedFile : attachFile,
                        Date = chatItem.Date,
                        Time = chatItem.Time,
                        Text = chatItem.Text,
                        ChatType = chatItem.ChatType,
                        FromId = chatItem.FromId,
                        ServerChatId = chatItem.ID,
                        IsGroup = chatItem.IsGroup
                    };

                    db.Insert(chat);
                    return chat.Id;
                }
            }
            catch { return 0; }
        }

        public bool Delete(long localId)
        {
            try
            {
                using (DB db = new DB())
                {
                    db.Delete<Tbl_Chat>(localId);
                    return true;
                }
            }
            catch { return false; }
        }

        /// <summary>
        /// Single throws when no row has this local id, and that case returns false.
        /// </summary>
        public bool SetSent(long localId, long serverId)
        {
            try
            {
                using (DB db = new DB())
                {
                    var chat = db.Table<Tbl_Chat>().Single(x => x.Id == localId);
                    chat.Sent = true;
                    chat.ServerChatId = serverId; db.Update(chat);
                    return true;
                }
            }
            catch { return false; }
        }

        public Tbl_Chat AttachedFile(long localId)
        {
            try
            {
                using (DB db = new DB())
                {
                    return db.Table<Tbl_Chat>().Single(x => x.Id == localId);
                }
            }
            catch { return null; }
        }


        /// <summary>
        /// SingleOrDefault gives null when no row matches; if more than one row has this server id
        /// it throws, which also returns null.
        /// </summary>
        public Tbl_Chat AttachedFileByServerId(long serverId)
        {
            try
            {
                using (DB db = new DB())
                {
                    return db.Table<Tbl_Chat>().SingleOrDefault(x => x.ServerChatId == serverId);
                }
            }
            catch { return null; }
        }



        #region Recovery

        /// <summary>
        /// Swaps only the file name, keeping the folder: a stored "files/old.jpg" with "new.jpg"
        /// becomes "files/new.jpg". Replace changes every place the old name appears in the path.
        /// </summary>
        internal void UpdateAttachedFileName(long id, string attachedFile)
        {
            try
            {
                using (DB db = new DB())
                {
                    var tbl = db.Table<Tbl_Chat>().Single(x => x.Id == id);
                    tbl.AttachedFile = tbl.AttachedFile.Replace(Path.GetFileName(tbl.AttachedFile), attachedFile);
                    db.Update(tbl);
                }
            }
            catch { }
        }
        #endregion
    }
}
