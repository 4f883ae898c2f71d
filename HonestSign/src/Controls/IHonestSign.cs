/*
 * Lets an implementer receive a HonestSign instance together with a Project.
 */
using Common;

namespace HonestSign.Controls {
    public interface IHonestSign {
        void AttachHonestSign(HonestSign honestSign, Project project);
    }
}
