using System;
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Recognition;

// Reads an image file, starts the recognition engine, imports the page, recognizes it and prints the text.
class Program
{
    static int Main(string[] args)
    {
        string path = args.Length > 0 ? args[0] : "sample.png";
        // The image is loaded outside the try, so an ImGearException from loading is not turned
        // into "Refused" and exit code 1.
        ImGearRasterPage image = ImGearPageLoader.Load(path);
        try
        {
            using (ImGearRecognition recognition = new ImGearRecognition())
            using (ImGearRecPage page = recognition.ImportPage(image))
            {
                page.Recognize();
                foreach (ImGearRecLetter letter in page.GetLetters())
                {
                    Console.Write(letter.Code);
                    // ENDOFLINE is one bit of Makeup, so a letter with other makeup bits set still
                    // ends its line.
                    if ((letter.Makeup & ImGearRecMakeupInfo.ENDOFLINE) != 0)
                        Console.WriteLine();
                }
            }
            return 0;
        }
        catch (ImGearException e)
        {
            Console.WriteLine("Refused: " + e.ErrorCode + ": " + e.Message);
            return 1;
        }
    }
}
