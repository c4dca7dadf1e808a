namespace RenveTor
{
	/// <summary>
	/// The setup assistant's entry state; the assistant's screen itself is not part of this code.
	/// </summary>
	public class SetupAssiController
	{
		/// <summary>
		/// The step at which the assistant resumes.
		/// </summary>
		public static int ResumeFromStep;
	}
}
