using System.Windows.Forms;

namespace FenroVel
{
    /// <summary>The dialog that updates the data at a path to the CAD2018 and CAD2019 layouts.</summary>
    public class FUpdateData : Form
    {
        private readonly string dataPath;

        public FUpdateData(string oPath)
        {
            dataPath = oPath;
        }

        public void UpdateforCAD2019()
        {
        }
    }
}
