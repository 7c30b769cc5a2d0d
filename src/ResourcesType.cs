/// <summary>
/// The kinds of resource in Config.xml; ResData.Restype holds one as an int.
/// </summary>
public enum ResourcesType { Box, Mask, Fat, Treater, Toilet, FacialMask, Dried, Meterial, Material }
