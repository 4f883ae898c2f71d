/*
 * Pairs a Type with a byte array, holding no logic itself.
 */
using System;

namespace BSLabelDesigner
{
    internal class ClipboardItem
    {
        public Type Type { get; set; }
        public byte[] Data { get; set; }
    }
}
