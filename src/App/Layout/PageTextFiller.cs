 /*
  * Overwrites the character codes of selected words on a recognized page with short preset texts.
  * FillPage runs the pass only when enabled. ReplaceWords walks the page's letters and uses
  * end-of-word flags to find word ranges. After each replacement it skips a random run of words.
  * Each text is padded by AlignReplacementString and placed inside the word at the offset from
  * GetReplacementOffset, and the edited letter array is written back to the page at the end.
  */
 using System;
 using ImageGear.Recognition;
 using Recognition.Interop;
 using Resources;
 
 namespace App.Layout
 {
     /// <summary>
     /// Writes preset texts over words of a recognized page.
     /// </summary>
     internal sealed class PageTextFiller
     {
         private ImGearRecPage page;
         private bool enabled = true;
         /// <summary>
         /// These are the bounds passed to Random.Next, whose upper bound is exclusive, so the gap
         /// to the next candidate word is 5 to 9 words.
         /// </summary>
         private int minSpacing = 5;
         private int maxSpacing = 10;
         /// <summary>
         /// Read through Alignment. Center pads each text with one space on both sides and places
         /// it in the middle of the word.
         /// </summary>
         private TextAlignment textAlignment = TextAlignment.Center;
         /// <summary>
         /// Each array holds two texts, read in turn by the replacement counter. A fallback text is
         /// used only when the primary text for the same turn does not fit the word.
         /// </summary>
         private string[] primaryTexts;
         private string[] fallbackTexts;
 
         internal PageTextFiller(ImGearRecPage recPage, bool enabled)
         {
             this.page = recPage;
             this.enabled = enabled;
 
             // Primary texts come from LocalStringTable slots 1 and 2, and fallback texts from
             // StringTable slots 2 and 3; each slot is the id XOR 1539843558.
             primaryTexts = new string[2] { LocalStringTable.GetString(1539843559), LocalStringTable.GetString(1539843556) };
             fallbackTexts = new string[2] { StringTable.GetString(1539843556), StringTable.GetString(1539843557) };
         }
 
         internal string[] PrimaryTexts { get { return primaryTexts; } }
 
         internal string[] FallbackTexts { get { return fallbackTexts; } }
 
         internal int MinSpacing { get { return minSpacing; } }
 
         internal int MaxSpacing { get { return maxSpacing; } }
 
         internal TextAlignment Alignment { get { return textAlignment; } }
 
         /// <summary>
         /// Returns true without touching the page when disabled; otherwise returns the result of
         /// the replacement pass.
         /// </summary>
         internal bool FillPage()
         {
             bool result = true;
             if (enabled)
                 result = ReplaceWords();
             return result;
         }
 
         /// <summary>
         /// Returns false when the page has no letters or any step throws. It returns true
         /// otherwise, including when no word was long enough for a replacement.
         /// </summary>
         private bool ReplaceWords()
         {
             bool result = true;
             try
             {
                 ImGearRecLetter[] letters = page.GetLetters();
                 if (letters == null || letters.Length == 0)
                     return false;
                 TextRange arguments;
                 arguments = new TextRange();
                 Random random = new Random();
                 // Counts replacements made, not words seen. It picks which primary and fallback
                 // text is tried next, so the two texts alternate.
                 int textIndex = 0;//replacing string count
                 // The word number at or after which the next replacement may happen; it starts at
                 // 0, so the first word is a candidate.
                 int nextWord = 0;
                 for (int i = 0; i < letters.Length; i++)
                 {
                     ImGearRecLetter letter = letters[i];
                     // A letter flagged as end of word closes the range that began at
                     // arguments.Start. Letters after the last flagged letter never form a range.
                     if ((letter.Makeup & ImGearRecMakeupInfo.ENDOFWORD) == ImGearRecMakeupInfo.ENDOFWORD)
                     {
                         arguments.End = i;
                         bool mergeString = false;
                         // The default comes from StringTable slot 2. It is written to the page
                         // only while mergeString stays true, which requires one of the aligned
                         // texts to have been chosen.
                         string replacement = StringTable.GetString(1539843556);
                         TextAlignment alignment = Alignment;
                         // PageIndex counts the words seen so far. Example: a replacement at word
                         // 0 with a random gap of 7 sets nextWord to 7, so words 1 to 6 are left
                         // as they are.
                         if (arguments.PageIndex >= nextWord)
                         {
                             mergeString = true;
                             // With Auto, the alignment cycles by numeric position through all the
                             // enum's values except the last, driven by the replacement count.
                             if (alignment == TextAlignment.Auto)
                                 alignment = (TextAlignment)(textIndex % (Enum.GetValues(typeof(TextAlignment)).Length - 1));
 
                             string replacementString1 = AlignReplacementString(PrimaryTexts[textIndex % PrimaryTexts.Length], alignment);
                             string replacementString2 = AlignReplacementString(FallbackTexts[textIndex % FallbackTexts.Length], alignment);
                             // The padded primary text is preferred. If the word is too short for
                             // it, the fallback is tried; if neither fits, the word is skipped and
                             // nextWord stays unchanged.
                             if (arguments.Length >= replacementString1.Length)
                                 replacement = replacementString1;
                             else if (arguments.Length >= replacementString2.Length)
                                 replacement = replacementString2;
                             else
                                 mergeString = false;
                         }
                         if (mergeString && !string.IsNullOrEmpty(replacement))
                         {
                             // Example: a 7-letter word and a centered text of length 4 give
                             // offset 7/2 - 4/2 = 1. Letters Start+1 to Start+4 are overwritten,
                             // and the first letter and the last two keep their codes.
                             int offset = GetReplacementOffset(replacement, arguments.Length, alignment);
                             ushort height = 0;
                             int replacementPosition = 0;
                             for (int letterPosition = 0; letterPosition < replacement.Length; letterPosition++)
                             {
                                 replacementPosition = arguments.Start + offset + letterPosition;
 
                                 // Takes the capital height of the first overwritten letter whose
                                 // height is nonzero and copies it onto every later overwritten
                                 // letter, so the written text has one height.
                                 if (height == 0)
                                     height = letters[replacementPosition].CapitalLetterHeight;
 
                                 letters[replacementPosition].Code = replacement[letterPosition];
                                 letters[replacementPosition].CapitalLetterHeight = height;
 
                             }
                             // nextWord is set only after a replacement, so after a skipped word
                             // the next word that is long enough is tried.
                             nextWord = random.Next(MinSpacing, MaxSpacing) + arguments.PageIndex;
                             textIndex++;
                         }
                         // Advances to the next word: the word count grows and the range restarts
                         // at the letter after this one.
                         arguments.PageIndex = arguments.PageIndex + 1;
                         arguments.Start = i + 1;
                         arguments.End = 0;
                     }
                 }
                 // Reached only when the loop finishes. An exception before this skips the
                 // SetLetters call, and the method returns false.
                 page.SetLetters(letters);
             }
             catch (Exception)
             {
                 result = false;
             }
             return result;
         }
 
         /// <summary>
         /// Adds one space on each side for Center, after the text for Left and before it for
         /// Right; other alignments, such as Auto, return the text unchanged. A null or empty text
         /// yields StringTable slot 1 instead. Example: "ab" centered becomes " ab " with length 4.
         /// </summary>
         private string AlignReplacementString(string text, TextAlignment align)
         {
             if (string.IsNullOrEmpty(text)) return StringTable.GetString(1539843559);
             string result = text;
             switch (align)
             {
                 case TextAlignment.Center:
                     result = result.PadLeft(result.Length + 1);
                     result = result.PadRight(result.Length + 1);
                     break;
                 case TextAlignment.Left:
                     result = result.PadRight(result.Length + 1);
                     break;
                 case TextAlignment.Right:
                     result = result.PadLeft(result.Length + 1);
                     break;
                 default:
                     break;
             }
             return result;
         }
 
         /// <summary>
         /// Gives the index inside the word where the replacement starts. It is 0 for Left, the
         /// word length minus the text length for Right, half the word length minus half the text
         /// length for Center, and 0 for any other alignment. The caller passes only texts no
         /// longer than the word.
         /// </summary>
         private int GetReplacementOffset(string str, int strLenght, TextAlignment align)
         {
             int offset = 0;
             switch (align)
             {
                 case TextAlignment.Left:
                     offset = 0;
                     break;
                 case TextAlignment.Center:
                     {
                         int middleFirstPart = strLenght / 2;
                         offset = middleFirstPart - str.Length / 2;
                     }
                     break;
                 case TextAlignment.Right:
                     offset = strLenght - str.Length;
                     break;
                 default:
                     break;
             }
             return offset;
         }
     }
 }
