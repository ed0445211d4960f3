using System.Globalization;

public partial class RMScript
{
    /// <summary>
    /// The centre of the built area of this name, in metres, as the "x,z" place that a trigger
    /// effect takes.
    /// </summary>
    private string UtilsAH_ConvertAreaToTriggerString(string areaName)
    {
        Area area = FindArea(areaName);
        return string.Format(CultureInfo.InvariantCulture, "{0},{1}", XFractionToMeters(area.LocationX), ZFractionToMeters(area.LocationZ));
    }
}
