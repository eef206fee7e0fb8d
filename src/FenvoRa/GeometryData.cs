using System;

namespace FenvoRa
{
    /// <summary>The CAD-drawing links of models (table DWGHeader in ComponentData).</summary>
    public class GeometryData : IDisposable
    {
        public GeometryData(string DataFolder = "", object HydrawUtility = null, short showMsg = 0)
        {
        }

        public bool DeleteAllCADFileLink(int modelCodeID) => false;

        public bool ModifyCompCADTable(string DataFolder = "", object HydrawUtility = null) => false;

        public void Dispose()
        {
        }
    }
}
