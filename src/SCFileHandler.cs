/*
 * Writes text to a file path, replacing any existing contents.
 */
using System.IO;

public class SCFileHandler {

	public static void WriteTextFile(string path, string text) {
		File.WriteAllText(path, text);
	}
}
