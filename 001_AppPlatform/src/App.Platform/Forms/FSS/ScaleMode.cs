namespace App.Platform.Forms.FSS
{
	/// <summary>
	/// How a stylesheet image is scaled when it is rendered to the size of its element.
	/// </summary>
	public enum ScaleMode
	{
		/// <summary>Scaled smoothly, interpolating between source pixels.</summary>
		Linear
	}
}
