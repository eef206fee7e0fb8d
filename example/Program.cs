// The front end's part, in short: on a data folder it creates the data classes, lists the
// applications and component types, adds a component type and lists the types again.
using System;
using System.Data;
using FenroVel;
using FenvoRa;

public static class Program
{
    static void Print(string title, DataTable table)
    {
        Console.WriteLine(title);
        foreach (DataRow row in table.Rows)
            Console.WriteLine("  " + string.Join(" | ", row.ItemArray));
    }

    public static int Main(string[] args)
    {
        string dataFolder = args.Length > 0 ? args[0] : MComponent.DataFodlerPath;
        MComponent.SetDataFodlerPath(dataFolder);
        var hyDraw = new HyDrawGenData(dataFolder);
        var components = new ComponentData(dataFolder);
        if (components.ErrorInDataConnection)
            return 1;
        Print("Applications:", hyDraw.GetApplications());
        Print("Component types:", components.GetAllComponentType());
        string name = args.Length > 1 ? args[1] : "Example Valve " + DateTime.Now.ToString("HHmmss");
        bool added = components.InsertComponentType(name, 1, "EV", true, 1, false);
        Console.WriteLine("InsertComponentType(\"" + name + "\"): " + added);
        Print("Component types:", components.GetAllComponentType());
        components.Dispose();
        hyDraw.Dispose();
        return added ? 0 : 1;
    }
}
