/*
 * Recycler view holder for a calendar day cell. It finds the day label and image view once, then
 * turns an image name set through ImageUrl into a mipmap resource. Drawables are reused through a
 * cache shared by all cells and keyed by resource id.
 */
using System.Collections.Generic;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using DalveVel.Core.Mvvm;
using DalveVel.Shared.ViewBinders;
using MvvmCross.Droid.Support.V7.Controls;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace DalveVel.Android.Views.Common
{
    [ViewBinder(typeof(CalendarCellBinder), ShouldDelayBind = true)]
    public class DayCellViewHolder : MvxRecyclerViewHolder, ICalendarCell
    {
        //images can be slow to render so use a simple in-memory cache
        protected static Dictionary<int, Drawable> CachedDrawables = new Dictionary<int, Drawable>();
        private string _imageUrl;

        public DayCellViewHolder(View itemView, IMvxAndroidBindingContext context)
            : base(itemView, context)
        {
            DayLabel = itemView.FindViewById<TextView>(Resource.Id.dayTextView);
            CellImage = itemView.FindViewById<ImageView>(Resource.Id.toolCellImage);
        }

        /// <summary>
        /// The name is stored first so ImageUrl reads back exactly what was set, including null or
        /// empty, which clear the image.
        /// </summary>
        private void SetImageUrlName(string name)
        {
            _imageUrl = name;
            if (string.IsNullOrEmpty(name))
            {
                CellImage.SetImageDrawable(null);
                return;
            }

            var ctx = CellImage.Context;
            // Resolves the name to a mipmap resource id in this app's package.
            var imageId = ctx.Resources.GetIdentifier(name, "mipmap", ctx.PackageName);

            // The cache is static, so a drawable loaded by one cell is handed to every later cell
            // that shows the same image.
            if (CachedDrawables.ContainsKey(imageId))
            {
                CellImage.SetImageDrawable(CachedDrawables[imageId]);
                return;
            }

            CellImage.SetImageResource(imageId);
            // Only the first load of each id goes through SetImageResource; its resulting drawable
            // is cached for later cells.
            CachedDrawables.Add(imageId, CellImage.Drawable);
        }

        public string ImageUrl
        {
            get => _imageUrl;
            set => SetImageUrlName(value);
        }

        public bool IsAfterToday { get; }

        public TextView DayLabel { get; private set; }
        public ImageView CellImage { get; private set; }
    }
}
