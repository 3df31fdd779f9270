using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace LANDETRO.Common.EmailCreator
{
    using LANDETRO.MimeCOM;

    internal class AttachmentCollection : IMimeEntityCollection
    {
        /// <summary>
        /// Leaf entities in depth-first order, matching the order of the children in the tree.
        /// </summary>
        List<IMimeEntity> attachments = new List<IMimeEntity>();

        /// <summary>
        /// The constructor is private, so instances come only from GetAttachments.
        /// </summary>
        private AttachmentCollection()
        {
        }

        #region IMimeEntityCollection Members
        public int Length
        {
            get { return attachments.Count; }
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return attachments.GetEnumerator();
        }

        public IMimeEntity this[int index]
        {
            get { return attachments[index]; }
        }

        public void Remove(int index)
        {
            attachments.RemoveAt(index);
        }
        #endregion

        public static IMimeEntityCollection GetAttachments(IMimeMessage msg)
        {
            AttachmentCollection attachColection = new AttachmentCollection();
            // The message object is also its own root entity. A message that is not multipart is
            // therefore judged as a single leaf.
            IMimeEntity innerBody = (IMimeEntity)msg;
            attachColection.EnumParts(innerBody);
            return attachColection;
        }

        private void EnumParts(IMimeEntity root)
        {
            if (root.IsMultipart)
            {
                IMimeEntityCollection children = root.Children;
                for (int i = 0; i < children.Length; ++i)
                {
                    EnumParts(children[i]);
                }
            }
            else
            {
                string fileName = root.FileName;
                // Example: text/plain with no file name is skipped, image/png is kept, and
                // text/csv named "a.csv" is kept. Lowercasing with the invariant culture makes the
                // prefix test case-insensitive.
                if ((fileName != null && fileName.Length > 0) ||
                    (!root.ContentType.ToLower(CultureInfo.InvariantCulture).StartsWith("text/", StringComparison.Ordinal)))
                {
                    attachments.Add(root);
                }
            }

        }
    }
}
