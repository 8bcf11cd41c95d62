// Stand-in for the Android share plug-in: instead of the share sheet, it writes the image to
// share.png in the working folder and prints the title and text.
namespace StuckPixel {

	public static class SPAndroidShare {

		public static void ShareByteArray(byte[] bytes, string title, string text, bool showChooser) {
			System.IO.File.WriteAllBytes("share.png", bytes);
			System.Console.WriteLine("Shared share.png: " + title + " - " + text);
		}
	}
}
