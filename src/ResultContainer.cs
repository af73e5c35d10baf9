/// <summary>
/// Static store for both players' points, which SetResultText.Awake reads; they are 40 and 30 until
/// set.
/// </summary>
public static class ResultContainer
{
   public static int point1P {get; set;} =40;

   public static int point2P {get; set;} = 30;


}
