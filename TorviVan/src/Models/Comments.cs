/*
 * List of comments belonging to one data-aware owner. Save stamps every comment with the owner's
 * type name and id, but posts only those whose ID is zero or below, so comments that already exist
 * are stamped and not saved again.
 */
using Lordenix.DataAwareObject;
using System;
using System.Collections.Generic;

namespace TorviVan.Models
{
    public class Comments : List<Comment>
    {
        public Comments() { }
        public Comments(IEnumerable<Comment> comments)
        {
            AddRange(comments);
        }
        public void Save(DataAwareObject dao)
        {
            for (int i = 0; i < this.Count; i++)
            {
                this[i].ObjectType = dao.GetType();
                this[i].ObjectId = dao.ID;

                if (this[i].ID <= 0)
                {
                    this[i].Post();
                }
            }
        }

        public void LoadByObject(DataAwareObject dao)
        { 
            // Matches on the owner's short type name and id, and appends to whatever the list
            // already holds.
            AddRange(new Comment().GetList<Comment>(new Dictionary<string, object>() { { "Type", dao.GetType().Name }, { "ObjectId", dao.ID } }));
        }

        public static void AddCommentToObject(Type type, int objectId, int userId, string text)
        {
            var comment = new Comment()
            {
                Date = DateTime.UtcNow,
                ObjectId = objectId,
                ObjectType = type,
                Text = text,
                UserId = userId
            };
            comment.Save(false);
        }
    }
}
