// Stand-in for the native recognition engine: the text writers of kernelapi.dll that RecAPIPlus.dll
// shares (direct text output and formatted output documents).
#pragma once
#include "engine.h"

namespace eng {

// How the writers lay out the text of a page.
enum TextLayout {
    LAYOUT_LINES,  // one line of text a recognized line, words separated by a space
    LAYOUT_CSV,    // one row a line, its words as comma-separated cells
    LAYOUT_GRID,   // the lines placed on a character grid as on the page
    LAYOUT_PARAS,  // one line a paragraph
    LAYOUT_XML     // an XML document, each word with its coordinates
};

// Writes the pages' text to path in the layout (in an HTML document when html is set), through the
// collection's code page, missing symbol and rejection symbol. Reports WRITEFOUTDOC progress a page;
// returns an error code.
ENG_SHARED int32_t writeText(int32_t hROC, const std::vector<const Image*>& pages, TextLayout layout, bool html,
                             const char* path);

}  // namespace eng
