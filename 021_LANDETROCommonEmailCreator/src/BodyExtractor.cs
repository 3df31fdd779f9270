using System;
using LANDETRO.MimeCOM;

namespace LANDETRO.Common.EmailCreator
{
    /// <summary>
    /// Finds a part of a message by its content type, walking the part tree depth-first from the
    /// message itself.
    /// </summary>
    internal class BodyExtractor
    {
        private IMimeMessage message;

        internal BodyExtractor(IMimeMessage msg)
        {
            message = msg;
        }

        /// <summary>
        /// The first part whose type/subtype is contentType (case ignored), or null.
        /// </summary>
        internal IMimeEntity FindPart(string contentType)
        {
            return FindPart((IMimeEntity)message, contentType);
        }

        private static IMimeEntity FindPart(IMimeEntity entity, string contentType)
        {
            if (string.Equals(entity.ContentType, contentType, StringComparison.OrdinalIgnoreCase))
            {
                return entity;
            }
            if (entity.IsMultipart)
            {
                IMimeEntityCollection children = entity.Children;
                for (int i = 0; i < children.Length; ++i)
                {
                    IMimeEntity found = FindPart(children[i], contentType);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }
    }
}
