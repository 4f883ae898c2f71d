/*
 * Contract for controls with paired Initialize and Deinitialize lifecycle calls.
 */
namespace HonestSign.Controls {
    public interface IBaseControl {
        void Initialize();
        void Deinitialize();
    }
}
