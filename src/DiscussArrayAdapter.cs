/*
 * Supplies list rows for OneComment items: each row shows the item's text in a bubble whose
 * drawable depends on its left flag. Add keeps items in the adapter's own list as well as in the
 * base adapter, and Count, GetItem and GetView all read that own list.
 */
using Android.Content;
using Android.Widget;
using System.Collections.Generic;
using Android.Views;

namespace QrSample
{
    public class DiscussArrayAdapter : ArrayAdapter<OneComment>
    {
        TextView commentText;
        /// <summary>
        /// Count and GetItem read only this list, so an item that should appear in the list must
        /// come through Add(OneComment).
        /// </summary>
        List<OneComment> comments = new List<OneComment>();
        LinearLayout wrapper;
        public DiscussArrayAdapter(Context c, int textViewResourceId) : base(c, textViewResourceId)
        {
        }

        public void Add(OneComment obj)
        {
            comments.Add(obj);
            base.Add(obj);
        }

        public override int Count
        {
            get
            {
                return comments.Count;
            }
        }

        public OneComment GetItem(int position)
        {
            return comments[position];
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View row = convertView;
            // A recycled row is reused as it is; a new row is inflated from the same layout
            // without being attached, because the list view adds the returned row itself.
            if (row == null)
            {
                var inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
                row = inflater.Inflate(Resource.Layout.RightComment, parent, false);
            }

            wrapper = (LinearLayout)row.FindViewById(Resource.Id.Wrapper);

            OneComment coment = GetItem(position);

            commentText = (TextView)row.FindViewById(Resource.Id.comment);

            commentText.Text = coment.comment;
            // left true picks bubble_a, false picks bubble_b.
            commentText.SetBackgroundResource(coment.left ? Resource.Drawable.bubble_a : Resource.Drawable.bubble_b);

            return row;
        }
    }

    public class OneComment
    {
        public bool left;
        public string comment;
        public OneComment(bool left, string comment)
        {
            this.left = left;
            this.comment = comment;
        }
    }
}
