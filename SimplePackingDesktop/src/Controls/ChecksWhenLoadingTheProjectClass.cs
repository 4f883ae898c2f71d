/*
 * Asks the user to confirm before project loading wipes the previous log and marking journal, and
 * shows the counter-state dialog when any counter-saving mode is on. It returns false the moment a
 * question is answered No, and both files then stay on disk.
 */
using System.IO;
using System.Windows.Forms;
using SimplePackingDesktop.Misc;

namespace SimplePackingDesktop.Controls
{
    public class ChecksWhenLoadingTheProjectClass
    {
        public static bool Check()
        { 
        // The log is deleted only once both questions are answered Yes.
        bool deleteLog = File.Exists(Settings.Instance.LogFileName);
        if (deleteLog)
        {
            if (MessageBox.Show("Предыдущий лог будет потерян! Продолжить?", "Настройки", MessageBoxButtons.YesNo,
                MessageBoxIcon.Question) == DialogResult.No) return false;
        }

        //запрашиваем окно со счетчиком состояния
        if (Settings.Instance.IsSingleModeSaveCounters || Settings.Instance.IsGroupModeSaveCounters||Settings.Instance.IsGroupModeSaveCounters)
        {
            // The dialog's result is ignored, so closing it in any way lets the checks go on.
            using (var frm = new XtraStateEditForm())
            {
                frm.ShowDialog();
            }
        }
        //удаляем старый журнал, если есть
        if (File.Exists(Settings.Instance.MagazinFileName))
        {
            if (MessageBox.Show("Предыдущие журнал маркировки будет потерян! Продолжить?", "Настройки", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question) == DialogResult.No) return false;
            File.Delete(Settings.Instance.MagazinFileName);
        }
        if (deleteLog)
            File.Delete(Settings.Instance.LogFileName);

        return true;
        }
    }
}
