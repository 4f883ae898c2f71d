using System;
using System.Collections.Generic;

namespace HonestSign {
    /// <summary>
    /// The marking work of a session: the marking codes printed on labels, in print order.
    /// </summary>
    public class HonestSign {
        public List<MarkingLogRecord> MarkingLogRecordCollection { get; } = new List<MarkingLogRecord>();
    }

    /// <summary>
    /// One printed marking code: the product's GTIN, when it was printed, the code, whether it
    /// carries a weight, and its number in the product's marking counter.
    /// </summary>
    public class MarkingLogRecord {
        public string GTIN { get; set; }
        public DateTime DateTime { get; set; }
        public string Code { get; set; }
        public bool IsWeight { get; set; }
        public int SequenceNumber { get; set; }
    }
}
