/*
 * Event handlers for a single-mode packing screen that keep a shared project's selections in step
 * with its combo boxes, labels and dialogs. Arrow buttons move a combo box one item at a time, and
 * the selection handlers cascade: a product type rebuilds the product and template lists, and a
 * product resets the portion tare and refreshes the tare and nomenclature variables. The tare
 * label is always recomputed through UpdateTaraLabel, which also writes the chosen tare back to
 * the project. Clicking the tare value switches between a weight taken from the scale and the
 * product's own portion container.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using HonestSign.Controls;
using Common;
using Common.WeightProcessors;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SimplePackingDesktop.Properties;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SimplePackingDesktop.Controls
{
    public partial class SingleModeControlEx : DevExpress.XtraEditors.XtraUserControl, IBaseControl
    {
        private void sbttnVariables_Click(object sender, EventArgs e)
        {
            // Only an OK result recomputes the tare label; a cancelled dialog leaves the label as
            // it was.
            using (var form = new WorkTimeSettingsForm(m_project, m_stateSaver))
            {
                if (form.ShowDialog() == DialogResult.OK)
                    UpdateTaraLabel();
            }
        }

        private void sbttnPause_Click(object sender, EventArgs e)
        {
            // The flag is raised before the modal dialog opens, so it stays true while the dialog
            // is shown. It is cleared only on OK, so closing the dialog any other way leaves the
            // pause in effect.
            m_isPause = true;

            using (var form = new PauseForm())
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    m_isPause = false;
                }
            }
        }

        private void sbttnProductLeft_Click(object sender, EventArgs e)
        {
            var selectedIndex = cbProducts.SelectedIndex;

            // Moving left from the first item gives -1, which is ignored, so the list does not
            // wrap. With nothing selected the index -1 becomes -2 and is also ignored.
            selectedIndex--;

            if (selectedIndex >= 0)
                cbProducts.SelectedIndex = selectedIndex;
        }

        private void sbttnProductRight_Click(object sender, EventArgs e)
        {
            var selectedIndex = cbProducts.SelectedIndex;

            // With nothing selected, -1 becomes 0 and the first item is chosen. At the last item
            // of three, index 2 becomes 3, which is above Count - 1 = 2 and is ignored.
            selectedIndex++;

            if (selectedIndex <= cbProducts.Properties.Items.Count - 1)
                cbProducts.SelectedIndex = selectedIndex;
        }

        private void sbttnOperatorLeft_Click(object sender, EventArgs e)
        {
            var selectedIndex = cbOperators.SelectedIndex;

            selectedIndex--;

            if (selectedIndex >= 0)
                cbOperators.SelectedIndex = selectedIndex;
        }

        /// <summary>
        /// Same one-step, non-wrapping move for operators; a change fires
        /// cbOperators_SelectedIndexChanged, which saves state.
        /// </summary>
        private void sbttnOperatorRight_Click(object sender, EventArgs e)
        {
            var selectedIndex = cbOperators.SelectedIndex;

            selectedIndex++;

            if (selectedIndex <= cbOperators.Properties.Items.Count - 1)
                cbOperators.SelectedIndex = selectedIndex;
        }

        private void cbProducts_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Cleared before the label is recomputed, so a portion tare set for the previous
            // product, including one read from the scale, is not carried over to the new product,
            // and the next click on the tare reads the scale again.
            m_project.SelectedPortionTara = null;
            m_isTareFromScale = false;
            // The new product row is stored first, so the tare and nomenclature updates below work
            // from the new product.
            m_project.SelectedProduct = ((CommonItemComboBoxItem)cbProducts.SelectedItem).DataRow;
            UpdateTaraLabel();
            UpdateNomenclatureVariables();
        }


        private void UpdateTaraLabel()
        {
            // Label text must be set on the thread that owns the control, so calls from other
            // threads re-enter through a blocking Invoke and return.
            if (InvokeRequired)
            {
                Invoke(new Action(() => UpdateTaraLabel()));
                return;
            }


            // The result is stored back in the project so SelectedTara always matches the label.
            // With no tare the caption is "ТАРА " with an empty name and the weight shows 0.
            m_project.SelectedTara = GetSelectedTara();
            var weight = m_project.SelectedTara == null ? 0 : (decimal)m_project.SelectedTara["Weight"];
            var name = m_project.SelectedTara == null ? "" : (string)m_project.SelectedTara["Name"];
            layoutControlItem_Tara.Text = "ТАРА " + name;
            lcTare.Text = weight.ToString();
        }

        private void cbOperators_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbOperators.SelectedItem == null)
                return;

            m_project.SelectedOperator = ((CommonItemComboBoxItem)cbOperators.SelectedItem).DataRow;
            UpdateOperatorVariables();
            // The null-conditional call means nothing is saved when no state saver was supplied.
            m_stateSaver?.SaveState();
        }

        private void imageSlider1_DoubleClick(object sender, EventArgs e)
        {
            var image = ((DevExpress.XtraEditors.Controls.ImageSlider)sender).CurrentImage;

            if (image != null)
            {
                using (LabelPreviewForm formLabelPreview = new LabelPreviewForm())
                {
                    double width = formLabelPreview.Width;
                    double height = formLabelPreview.Height;
                    // The preview keeps one side of the form and stretches the other to the
                    // image's aspect ratio. Example: a 400x300 form and an 800x400 image give
                    // width 300 * 2 = 600, and the height stays 300. A square image leaves the
                    // form size unchanged.
                    if (image.Size.Width > image.Size.Height)
                    {
                        width = height * ((double)image.Size.Width / (double)image.Size.Height);
                        formLabelPreview.Width = Convert.ToInt32(width);
                    }
                    else if (image.Size.Height > image.Size.Width)
                    {
                        height = width * ((double)image.Size.Height / (double)image.Size.Width);
                        formLabelPreview.Height = Convert.ToInt32(height);
                    }
                    formLabelPreview.Image = image;
                    formLabelPreview.ShowDialog();
                }
            }
        }

        private void sbttnWorkStatus_Click(object sender, EventArgs e)
        {
            using (WorkStatusForm workStatusForm = new WorkStatusForm(m_workStatus))
            {
                workStatusForm.ShowDialog();
            }
        }

        private void svgImageBox1_Click(object sender, EventArgs e)
        {

        }

        private void checkEdit1_CheckedChanged(object sender, EventArgs e)
        {
            // The checkbox writes straight into the global settings instance rather than into the
            // project.
            Settings.Instance.IsPrintPortionLabel = checkEdit1.Checked;
        }

        private void cbProductType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbProductType.SelectedItem == null)
                return;

            int productTypeId = ((CommonItemComboBoxItem)cbProductType.SelectedItem).Id;

            cbProducts.Properties.Items.Clear();


            // Only products whose IdProductType matches are kept, sorted by name; the array is
            // also kept in m_products.
            m_products = m_project.DataSet.Tables["Products"].Rows.OfType<System.Data.DataRow>().Where(x => (int)x["IdProductType"] == productTypeId)
                .Select(x => new CommonItemComboBoxItem { Id = (int)x["Id"], Name = (string)x["Name"], DataRow = x })
                .OrderBy(x => x.Name)
                .ToArray();
            cbProducts.Properties.Items.AddRange(m_products);
            // Selecting the first product fires cbProducts_SelectedIndexChanged, which updates the
            // project for the new type. With an empty array, First throws
            // InvalidOperationException.
            cbProducts.SelectedItem = m_products.First();




            // The template list is cleared before the checks below, so each warning path leaves it
            // empty while the product list is already refreshed.
            cbTemplates.Properties.Items.Clear();

            if(!m_project.DataSet.Tables.Contains(Project.TemplatesTableName))
            {
                XtraMessageBox.Show("У выбранного типа номенклатуры нет привязанных шаблонов этикетки", "Маркировка", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }


            var templates = m_project.DataSet.Tables[Project.TemplatesTableName].Rows.OfType<System.Data.DataRow>().Where(
                    x => (int)x[Project.TemplatesTable_IdProductTypeFieldName] == productTypeId).ToList();

            if (templates.Count == 0)
            {
                XtraMessageBox.Show("У типа номенклатуры нет привязанных шаблонов этикетки", "Маркировка", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            templates.ForEach(x =>
            {
                 // Template rows are matched to loaded templates by name; rows with no loaded
                 // template of that name are skipped, so the list can end up empty and no index is
                 // selected.
                 var template = m_project.Templates.FirstOrDefault(y => y.Name == (string)x["Name"]);
                if (template != null)
                    cbTemplates.Properties.Items.Add
                    (template
                      );
            });

            if(cbTemplates.Properties.Items.Count != 0)
            {
                cbTemplates.SelectedIndex = 0;
            }

        }

        private void simpleButton1_Click(object sender, EventArgs e)
        {
            // Same non-wrapping one-step move for product types; a change rebuilds the product and
            // template lists.
            var selectedIndex = cbProductType.SelectedIndex;

            selectedIndex--;

            if (selectedIndex >= 0)
                cbProductType.SelectedIndex = selectedIndex;
        }

        private void simpleButton2_Click(object sender, EventArgs e)
        {
            var selectedIndex = cbProductType.SelectedIndex;

            selectedIndex++;

            if (selectedIndex <= cbProductType.Properties.Items.Count - 1)
                cbProductType.SelectedIndex = selectedIndex;
        }

        private void simpleButton5_Click(object sender, EventArgs e)
        {
            // Same non-wrapping one-step move for label templates.
            var selectedIndex = cbTemplates.SelectedIndex;

            selectedIndex--;

            if (selectedIndex >= 0)
                cbTemplates.SelectedIndex = selectedIndex;
        }

        private void simpleButton6_Click(object sender, EventArgs e)
        {
            var selectedIndex = cbTemplates.SelectedIndex;

            selectedIndex++;

            if (selectedIndex <= cbTemplates.Properties.Items.Count - 1)
                cbTemplates.SelectedIndex = selectedIndex;
        }

        private void cbTemplates_SelectedIndexChanged(object sender, EventArgs e)
        {
            
        }

        private void lcTare_Click(object sender, EventArgs e)
        {
            // On the first click a container row with a fixed Id and the name "с весов" is found
            // or created, so repeated clicks reuse one row instead of adding more.
            if(!m_isTareFromScale)
            {
                var sel = m_project.DataSet.Tables["Containers"].AsEnumerable().FirstOrDefault(x => (int)x["Id"] == 13022025);
                if(sel == null)
                {
                    sel = m_project.DataSet.Tables["Containers"].NewRow();
                    sel["Id"] = 13022025;
                    sel["Name"] = "с весов";
                    m_project.DataSet.Tables["Containers"].Rows.Add(sel);
                }
                // The weight is copied into the row and made the portion tare only when the scale
                // has a reading. Without a reading the tare stays as it was, yet the flag is still
                // set, so the next click takes the other branch.
                if(m_weightProcessor != null && m_weightProcessor.Weight != null)
                {
                    var weight = m_weightProcessor.Weight.Weight;
                    sel["Weight"] = weight;
                    m_project.SelectedPortionTara = sel;
                    UpdateTaraLabel();
                }

                m_isTareFromScale = true;
            }
            else
            {
                // The second click goes back to the container named by the product's
                // IdContainerPortion; FirstOrDefault gives null when no container has that Id.
                m_project.SelectedPortionTara = m_project.DataSet.Tables["Containers"].AsEnumerable().FirstOrDefault(x => (int)x["Id"] == (int) m_project.SelectedProduct["IdContainerPortion"]);
                UpdateTaraLabel();
                m_isTareFromScale = false;
            }
          
        }

        protected override void Dispose(bool disposing)
        {
            // Designer-created components are released only on an explicit dispose, before the
            // base control disposes itself.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
