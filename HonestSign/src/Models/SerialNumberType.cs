/*
 * Distinguishes the two serial number kinds, SELF_MADE and OPERATOR.
 */
namespace HonestSign.Models {
    public enum SerialNumberType {
        SELF_MADE,
        OPERATOR
    }
}
