using System.Drawing;
using System.Windows.Forms;

namespace HSMControlApplication
{
    /// <summary>
    /// Hands the lists their image lists and the image key of each row: the row's own key when it
    /// gives one (IImageKeyProvider, or an ImageKey property such as Report's), else its type name.
    /// </summary>
    public class ImageListProvider
    {
        public ImageList LargeImageList { get; set; }
        public ImageList SmallImageList { get; set; }
        public ImageList StateImageList { get; set; }

        public string GetKeyForItem(object item)
        {
            if (item == null)
                return null;
            if (item is IImageKeyProvider)
                return ((IImageKeyProvider)item).GetImageKey();
            var property = item.GetType().GetProperty("ImageKey");
            if (property != null && property.PropertyType == typeof(string))
                return (string)property.GetValue(item, null);
            return item.GetType().Name;
        }

        public Image GetLargeImageForItem(object item)
        {
            string key = GetKeyForItem(item);
            if (LargeImageList == null || key == null || !LargeImageList.Images.ContainsKey(key))
                return null;
            return LargeImageList.Images[key];
        }
    }
}
