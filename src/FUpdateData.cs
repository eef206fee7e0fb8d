using System;
using System.Drawing;
using System.Windows.Forms;
using FenvoRa;

namespace FenroVel
{
    /// <summary>
    /// The dialog that updates the data at a path to the HyDraw CAD 2018 layout: Update runs the
    /// steps and closes with OK, Cancel closes and leaves the data as it is. UpdateforCAD2019 runs
    /// the CAD 2019 step without showing the dialog. A blank path is the shared data folder; the
    /// subsystem folder is the data folder with \Data turned into \Subsystems.
    /// </summary>
    public class FUpdateData : Form
    {
        private readonly string dataPath;
        private readonly Label lblStatus = new Label();
        private readonly ProgressBar prgUpdate = new ProgressBar();
        private readonly Button btnUpdate = new Button();
        private readonly Button btnCancel = new Button();

        public FUpdateData(string oPath)
        {
            dataPath = string.IsNullOrWhiteSpace(oPath) ? MComponent.DataFodlerPath : oPath;

            Text = new VestLocalization.ResManager().GetString("UpdateDatabase");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(440, 170);

            var lblMessage = new Label();
            lblMessage.Location = new Point(12, 12);
            lblMessage.Size = new Size(416, 48);
            lblMessage.Text = "The data in " + dataPath + " was made by an earlier version. Update it to the HyDraw CAD 2018 layout?";
            lblStatus.Location = new Point(12, 66);
            lblStatus.Size = new Size(416, 20);
            prgUpdate.Location = new Point(12, 90);
            prgUpdate.Size = new Size(416, 20);
            prgUpdate.Maximum = 3;
            btnUpdate.Text = "Update";
            btnUpdate.Location = new Point(272, 130);
            btnUpdate.Click += btnUpdate_Click;
            btnCancel.Text = "Cancel";
            btnCancel.Location = new Point(353, 130);
            btnCancel.DialogResult = DialogResult.Cancel;
            AcceptButton = btnUpdate;
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { lblMessage, lblStatus, prgUpdate, btnUpdate, btnCancel });
        }

        private void btnUpdate_Click(object sender, EventArgs e)
        {
            btnUpdate.Enabled = false;
            btnCancel.Enabled = false;
            Cursor = Cursors.WaitCursor;
            UpdateforCAD2018();
            Cursor = Cursors.Default;
            DialogResult = DialogResult.OK;
        }

        private void ShowStep(string status, int step)
        {
            lblStatus.Text = status;
            prgUpdate.Value = step;
            Refresh();
        }

        /// <summary>
        /// ComponentData first (the subsystem step adds component types and groups marked as
        /// subsystems), then HyDrawData with the SubSystems library row, then the subsystem library.
        /// </summary>
        private void UpdateforCAD2018()
        {
            ShowStep("Component data", 0);
            using (var componentData = new ComponentData(dataPath))
            {
                componentData.UpdateTablesToComponentDataForHyDrawCAD2018();
                componentData.UpdateTablesToComponentDataForHyDrawCAD2018ComponentTypeGroup();
            }

            ShowStep("Connection lines and libraries", 1);
            using (var hyDrawData = new HyDrawGenData(dataPath))
            {
                hyDrawData.UpdateTablesToHyDrawDataForHyDrawCAD2018(dataPath);
                hyDrawData.UpdateLibraryDetailsForHyDrawCAD2018();
            }

            ShowStep("Subsystems", 2);
            string subSystemPath = dataPath.Replace("\\Data", "\\Subsystems");
            using (var subSystemsData = new SubSystemsData(subSystemPath, dataPath))
            {
                subSystemsData.UpdateTablesToHyDrawDataForHyDrawCAD2018SubSystem(dataPath, subSystemPath);
            }
            ShowStep("Done", 3);
        }

        public void UpdateforCAD2019()
        {
            using (var componentData = new ComponentData(dataPath))
            {
                componentData.UpdateComponentTypeGroupTableForHyDrawCAD2019();
            }
        }
    }
}
