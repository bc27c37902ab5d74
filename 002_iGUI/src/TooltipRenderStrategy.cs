namespace iGUI{
	/*
		Specifies the styles that are available for tooltips, and their behaviours.
		Tooltipstyle.Window: if for example a String, Texture combination is used, tooltip box can be switched between left size and right side of control.
	*/
	public enum TooltipRenderStrategy{
		/// <summary>
		/// Window draws a box around the tooltip, Plain draws only its content.
		/// </summary>
		Window,Plain
	}
	
}
