/*
 * Prs opens a password-protected LiteDB file at path and inserts one Preset, with a new random
 * Guid and text as its Label, into the named collection.
 */
using LiteDB;
using System;
using System.Data.SqlTypes;
using PelraVex.Common;
using PelraVex.Model;

namespace PelraVex.DataAccess
{
    internal class ProfileDataAccess
    {
        internal void Prs(string text, string path, string password, string collection)
        {
            using (var db = new LiteDatabase(new ConnectionString { Filename = path, Password = password }))
            {
                db.GetCollection<Preset>(collection).Insert(new Preset { Id = Guid.NewGuid(), Label = text});
            }
        }
    }
}
