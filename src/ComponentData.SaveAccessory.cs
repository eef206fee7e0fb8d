/*
 * Saves an accessory's model data to the component library, either inserting a new record or,
 * after the user agrees, overwriting the record already stored under the same model code. The
 * application and component type IDs are resolved first, then the model data is checked and looked
 * up by model code, and only then is the insert or update called.
 */
using System;
using System.Text;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using VestLocalization;

namespace FenroVel
{
    public partial class ComponentData : IDisposable
    {
        public void SaveAccessory(HyDrawSystem.Accessory Accesry, string Application, HyDrawSystem.Utilities.EnumUnitType UnitType)
        {
            int intApplicationID = mvarHyDrawGenData.GetApplicationID(Application);
            dynamic oPiping = Accesry.ModelData;
            int intModelCodeID = 0;
            int intComponentTypeID;
            string strImageName = string.Empty;
            // Only data with more than one property is checked and looked up; otherwise
            // intModelCodeID stays 0 and the data goes straight to a new insert.
            if (Conversions.ToBoolean(Operators.ConditionalCompareObjectGreater(oPiping.PropertyCount, 1, false)))
            {
                // See if this pipe model product exists in the library
                try
                {
                    // A blank value in any one of these four fields stops the save.
                    if (Conversions.ToBoolean(Operators.OrObject(Operators.OrObject(Operators.OrObject(Operators.ConditionalCompareObjectEqual(oPiping.Item("Manufacturer").Value, string.Empty, false), Operators.ConditionalCompareObjectEqual(oPiping.Item("Description").Value, string.Empty, false)), Operators.ConditionalCompareObjectEqual(oPiping.Item("ModelCode").Value, string.Empty, false)), Operators.ConditionalCompareObjectEqual(oPiping.Item("BaseModel").Value, string.Empty, false))))
                    {
                        Interaction.MsgBox(oResManager.GetString("ModelCodeModelFamilyManufacturerAndDescriptionCanNotBeBlank"), MsgBoxStyle.ApplicationModal, oResManager.GetString("SaveToLibrary"));
                        return;
                    }
                }
                catch (Exception)
                {
                    // A lookup that throws, such as a missing item, is handled the same way as a
                    // blank field.
                    Interaction.MsgBox(oResManager.GetString("ModelCodeModelFamilyManufacturerAndDescriptionCanNotBeBlank"), MsgBoxStyle.ApplicationModal, oResManager.GetString("SaveToLibrary"));
                    return;
                }

                // A result of 0 is taken below to mean no stored record has this model code.
                intModelCodeID = getModelCodeIDbyModelCode(Conversions.ToString(oPiping.Item("ModelCode").Value));
            }

            intComponentTypeID = GetCompTypeIDFromCompType(Accesry.ComponentType, intApplicationID);

            if (intModelCodeID != 0)
            {
                // Answering No leaves the stored record unchanged and saves nothing.
                if (Interaction.MsgBox(Operators.ConcatenateObject(Operators.ConcatenateObject(oPiping.Item("ModelCode").Value, " "), oResManager.GetString("AlreadyExistsDoYouWantToOverwrite")), MsgBoxStyle.YesNo, oResManager.GetString("SaveToLibrary")) == MsgBoxResult.Yes)
                {
                    UpdateComponentData((HyDrawSystem.Properties)oPiping, intModelCodeID, ref strImageName, UnitType, false, false);
                    return;
                }
            }
            else
            {
                InsertCompData((HyDrawSystem.Properties)oPiping, intComponentTypeID, intApplicationID, UnitType, false, false);
            }
        }
    }
}
