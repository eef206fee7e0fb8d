/*
 * Saves accessory option properties sent by a client by collecting them into an Accessory's
 * property set, then updating the component record found by model code or inserting a new one.
 * Returns false when a required value is missing or the update fails.
 */
using System;
using FenroVel;
using HyDrawSystem;
using System.Data.OleDb;
using HyDrawSystem.Utilities;
using static HyDrawSystem.Utilities.MessageDispatcherUtilities;
using Globalization = VestLocalization;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;

namespace FenroVel
{
    /// <summary>
    ///	   ComponentData1 : 處理計算書APP叫用時之元件資料模組
    ///</summary>
    public partial class ComponentData : IDisposable
    {
        /// <summary>
        /// 儲存配件選項(WCF)
        /// </summary>
        public bool SaveAccessory_WCF(PropertySpec[] AccesryPropArray, string ComponentType, string Application, HyDrawSystem.Utilities.EnumUnitType UnitType)
        {
            HyDrawSystem.Accessory Acc = new HyDrawSystem.Accessory();
            int AppID;
            object vAcc;
            int ID, CompTypeID;
            string vComponentKey;

            // Each client option is added in array order; an empty array gives loopTo of -1, so
            // nothing is added.
            for (short i = 0, loopTo = (short)(AccesryPropArray.Length - 1); i <= loopTo; i++)
                // 傳入Client端的配件選項(屬性類別) 
                ((Properties)Acc.ModelData).AddProperty(AccesryPropArray[i]);


            Acc.ComponentType = ComponentType;
            AppID = mvarHyDrawGenData.GetApplicationID(Application); // 目前使用之模型

            vAcc = Acc.ModelData; // 配件選項(屬性類別)
            ID = 0;
            vComponentKey = string.Empty;
            // Validation and the model-code lookup run only when more than one property was added;
            // with zero or one, ID stays 0 and the insert branch is taken.
            if (Conversions.ToBoolean(Operators.ConditionalCompareObjectGreater(((dynamic)vAcc).PropertyCount, 1, false)))
            {
                try
                {
                    // If any of the four required values is empty, the save is rejected; a missing
                    // property throws, and the catch below also returns false.
                    if (Conversions.ToBoolean(Operators.OrObject(Operators.OrObject(Operators.OrObject(Operators.ConditionalCompareObjectEqual(((dynamic)vAcc).Item("Manufacturer").Value, string.Empty, false), Operators.ConditionalCompareObjectEqual(((dynamic)vAcc).Item("Description").Value, string.Empty, false)), Operators.ConditionalCompareObjectEqual(((dynamic)vAcc).Item("ModelCode").Value, string.Empty, false)), Operators.ConditionalCompareObjectEqual(((dynamic)vAcc).Item("BaseModel").Value, string.Empty, false))))
                        return false;
                }
                catch (Exception)
                {
                    return false;
                }

                // A nonzero ID means the model code is already stored, which selects the update
                // path below.
                ID = getModelCodeIDbyModelCode(Conversions.ToString(((dynamic)vAcc).Item("ModelCode").Value));
            }

            CompTypeID = GetCompTypeIDFromCompType(Acc.ComponentType, AppID); // 取得元件種類之識別碼

            // A failed update returns false at once; otherwise the data is inserted under the
            // component type and application IDs.
            if (ID != 0)
            {
                if (!UpdateComponentData((Properties)vAcc, ID, ref vComponentKey, UnitType))
                    return false;
            }
            else
                InsertCompData((Properties)vAcc, CompTypeID, AppID, UnitType);
            return true;
        }
    }
}
