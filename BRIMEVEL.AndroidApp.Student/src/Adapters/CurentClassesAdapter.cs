/*
 * Lists current classes offered for online registration, showing the name, course, date, capacity
 * and price as the model gives them. Only the Read More label reacts to clicks. Binding stores the
 * row position in that label's Tag. Its click handler looks that index up in the adapter's list
 * and raises ReadMoreClicked with the model.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models.OnlineRegister;
using BRIMEVEL.AndroidApp.Student.Widgets;
using Object = Java.Lang.Object;

namespace BRIMEVEL.AndroidApp.Student.Adapters
{
    class CurentClassesAdapter : RecyclerView.Adapter
    {
        LayoutInflater inflater;
        private Context context;
        /// <summary>
        /// This empty list is replaced by the constructor's argument, so the adapter works on the
        /// caller's list itself.
        /// </summary>
        List<OnlineRegisterCurentClassModel> Classes = new List<OnlineRegisterCurentClassModel>();
        public delegate void ReadMoreClickHandler(OnlineRegisterCurentClassModel model);
        public event ReadMoreClickHandler ReadMoreClicked;


        public CurentClassesAdapter(Context context, List<OnlineRegisterCurentClassModel> classes)
        {
            this.context = context;
            inflater = LayoutInflater.From(this.context);
            Classes = classes;
        }

        public override int ItemCount { get { return Classes.Count; } }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            Classviewholder MainHolder = holder as Classviewholder;

            var item = Classes[position];
            // The position goes on the Read More view, not on the item view, because that view
            // alone carries the click handler.
            MainHolder.Read_More.Tag = position;

            MainHolder.ClassName.Text = item.Name;
            MainHolder.Course.Text = item.Course;
            MainHolder.Date.Text = item.Date;
            MainHolder.Capacity.Text = item.Capacity;
            MainHolder.Price.Text = item.Price;
        }


        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View v = inflater.Inflate(Resource.Layout.my_class_new_item, parent, false);
            Classviewholder vh = new Classviewholder(this, v);
            return vh;
        }



        public class Classviewholder : RecyclerView.ViewHolder
        {
            /// <summary>
            /// Kept so the click handler can reach the adapter's list and its event.
            /// </summary>
            CurentClassesAdapter Adapter;

            public TextView ClassName;
            public TextView Date;
            public TextView Capacity;
            public TextView Price;
            public TextView Course;
            public TextView Read_More;
            public Classviewholder(CurentClassesAdapter adapter, View itemView) : base(itemView)

            {
                Adapter = adapter;

                ClassName = itemView.FindViewById<TextView>(Resource.Id.tv_class_name);
                Date = itemView.FindViewById<TextView>(Resource.Id.tv_Date);
                Capacity = itemView.FindViewById<TextView>(Resource.Id.tv_capacity);
                Price = itemView.FindViewById<TextView>(Resource.Id.tv_Price);
                Course = itemView.FindViewById<TextView>(Resource.Id.tv_course);
                Read_More = itemView.FindViewById<TextView>(Resource.Id.read_more);

                Read_More.Click += delegate
                {
                    var position = (int)Read_More.Tag;
                    // The null check means a click with no subscriber does nothing.
                    Adapter.ReadMoreClicked?.Invoke(Adapter.Classes[position]);
                };




            }
        }
    }
}
