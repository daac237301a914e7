using System;
using System.IO;
using System.Linq;

public partial class VideoMenuManager
{
    private void LoadContents(IOrderedEnumerable<FileInfo> files) { throw new NotImplementedException(); }
}
