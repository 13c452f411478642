/// <summary>
/// The shape of a grid cell, stored as one byte per cell in level files and used as the index of
/// BlockCollection.orientations, so the numbers run on without gaps. None is 0, the default of an
/// empty cell. The filled shapes follow (GridOrientationUtils.CheckFilled), All last among them as
/// the plain fill that re-orienting turns into a shape. The angled shapes come last, from
/// Upper_Left_Angled on (GridOrientationUtils.CheckAngled).
/// </summary>
public enum GridSpaceOrientation
{
	None,

	Top_Left,
	Top_Surrounded,
	Top_Right,
	Left_Surrounded,
	Centre_Surrounded,
	Right_Surrounded,
	Bottom_Left,
	Bottom_Surrounded,
	Bottom_Right,

	Top_Alone,
	Centre_Vertical_Surrounded,
	Bottom_Alone,
	Left_Alone,
	Centre_Horizontal_Surrounded,
	Right_Alone,
	Centre_Alone,

	Top_Left_Inner_Corner,
	Top_Right_Inner_Corner,
	Bottom_Left_Inner_Corner,
	Bottom_Right_Inner_Corner,

	Upward_T_Hub,
	Downward_T_Hub,
	Leftward_T_Hub,
	Rightward_T_Hub,
	Cross_Hub,

	Left_Diagonal,
	Right_Diagonal,
	Upper_Left_Filled_Diagonal,
	Upper_Right_Filled_Diagonal,
	Lower_Left_Filled_Diagonal,
	Lower_Right_Filled_Diagonal,

	Top_Left_Special,
	Top_Right_Special,
	Bottom_Left_Special,
	Bottom_Right_Special,
	Top_Surrounded_Special,
	Bottom_Surrounded_Special,
	Left_Surrounded_Special,
	Right_Surrounded_Special,

	All,

	Upper_Left_Angled,
	Upper_Right_Angled,
	Bottom_Left_Angled,
	Bottom_Right_Angled,
	Upper_Left_Angled_Horizontal,
	Upper_Right_Angled_Horizontal,
	Bottom_Left_Angled_Horizontal,
	Bottom_Right_Angled_Horizontal,
	Upper_Left_Angled_Vertical,
	Upper_Right_Angled_Vertical,
	Bottom_Left_Angled_Vertical,
	Bottom_Right_Angled_Vertical
}
