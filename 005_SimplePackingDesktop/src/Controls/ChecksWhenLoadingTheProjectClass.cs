using System.IO;
using System.Windows.Forms;
using SimplePackingDesktop.Misc;

namespace SimplePackingDesktop.Controls
{
    public class ChecksWhenLoadingTheProjectClass
    {
        public static bool Check()
        { 
        if (File.Exists(Settings.Instance.LogFileName))
        {
            if (MessageBox.Show("Предыдущий лог будет потерян! Продолжить?", "Настройки", MessageBoxButtons.YesNo,
                MessageBoxIcon.Question) == DialogResult.No) return false;
            File.Delete(Settings.Instance.LogFileName);
        }

        //запрашиваем окно со счетчиком состояния
        if (Settings.Instance.IsSingleModeSaveCounters || Settings.Instance.IsGroupModeSaveCounters||Settings.Instance.IsGroupModeSaveCounters)
        {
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

        return true;
        }
    }
}
