/*
 * Carries the attachments part of an app sync, starting as an empty list.
 */
using System.Collections.Generic;
using Fenrinia.Modules.Attachments;

namespace Fenrinia.Modules.AppSync
{
    public class AttachmentsOutput
    {
        public List<Raw> Attachments = new List<Raw>();
    }
}
