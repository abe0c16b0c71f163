/*
 * Feeds the warranty list. Each row shows a ring chart of the remaining percentage, the title and
 * an end-date line. Rows come from the DataBag warranty list, which UpdateData re-reads; tapping a
 * row opens the detail screen with the warranty id in the Id extra.
 */
using Android.App;
using Android.Widget;
using System.Collections.Generic;
using AView = Android.Views;
using Domain;
using Fenrinia.Core;
using Android.Graphics;
using OxyPlot.Xamarin.Android;
using OxyPlot.Series;

namespace Fenrinia.Droid.Modules.Warranties.Concepts
{
    public class Adapter : BaseAdapter<Domain.Warranty>
    {
        /// <summary>
        /// Holds the same list object as DataBag. UpdateData swaps in whatever list DataBag holds
        /// at that moment.
        /// </summary>
        private List<Domain.Warranty> Data { get; set; }
        private BaseFragment Fragment { get; set; }

        public Adapter(BaseFragment fragment, BaseActivity baseActivity)
        {
            Fragment = fragment;
            Data = App.Instance.DataBag.Warranties;
        }

        public void UpdateData()
        {
            Data = App.Instance.DataBag.Warranties;
            this.NotifyDataSetChanged();
        }

        public void ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The row position indexes Data directly. The detail screen gets only the id and looks
            // the warranty up again.
            var warranty = Data[e.Position];

            var intent = new Android.Content.Intent(Fragment.BaseActivity, typeof(Detail.Activity));
            intent.PutExtra("Id", warranty.WarrantyId);

            Fragment.BaseActivity.StartActivity(intent);
        }

        /// <summary>
        /// Builds a two-slice ring: the first slice is value and the second is 100 minus value in
        /// light gray, so value is read as a percentage. Example: 45 takes the under-60 branch and
        /// gives slices of 45 and 55.
        /// </summary>
        private OxyPlot.PlotModel CreatePlotModel(decimal value)
        {
            var color = AndroidColors.Colors[AppColors.PrimaryColor];

            // Zero draws a full light-gray ring by turning value into 100, which leaves the second
            // slice at 0.
            if (value == 0)
            {
                color = Android.Graphics.Color.LightGray;
                value = 100;
            }
            else if (value < 20)
            {
                // Parsing a six-digit hex string gives a zero alpha. Only the red, green and blue
                // parts are carried into the chart color, so the alpha does not matter.
                color = new Color(int.Parse("F44336", System.Globalization.NumberStyles.HexNumber));

            }
            else if (value < 60)
            {
                color = new Color(int.Parse("FFC107", System.Globalization.NumberStyles.HexNumber));
            }

            var finalColor = OxyPlot.OxyColor.FromRgb(color.R, color.G, color.B);

            var model = new OxyPlot.PlotModel
            {
                Title = string.Empty
            };
            // InnerDiameter 0.8 hollows the pie into a ring, and StartAngle 90 sets where the
            // first slice begins. The transparent label and text colors hide the percentages.
            var pie = new PieSeries
            {
                StrokeThickness = 2.0,
                InsideLabelPosition = 0.5,
                InsideLabelFormat = "{0}:0.0%",
                InnerDiameter = 0.8,
                AngleSpan = 360,
                StartAngle = 90,
                InsideLabelColor = OxyPlot.OxyColors.Transparent,
                TextColor = OxyPlot.OxyColors.Transparent
            };
            pie.Slices.Add(new OxyPlot.Series.PieSlice(string.Empty, (double)value)
            {
                IsExploded = false,
                Fill = finalColor
            });
            pie.Slices.Add(new OxyPlot.Series.PieSlice(string.Empty, 100 - (double)value)
            {
                IsExploded = false,
                Fill = OxyPlot.OxyColors.LightGray
            });
            model.Series.Add(pie);

            return model;
        }

        public override long GetItemId(int position)
        {
            // Every row reports the same id, 0.
            return 0;
        }

        public override int Count
        {
            get { return Data.Count; }
        }

        public override Domain.Warranty this[int position]
        {
            get { return Data[position]; }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return base.GetItem(position);
        }

        public override AView.View GetView(int position, AView.View view, AView.ViewGroup parent)
        {
            if (view == null)
            {
                // A recycled row is reused when one is passed in. Otherwise a new row is inflated
                // without a parent.
                view = Fragment.BaseActivity.LayoutInflater.Inflate(Resource.Layout.Item_Warranty_Concepts, null);
            }

            var warranty = Data[position];

            var plotView = view.FindViewById<PlotView>(Resource.Id.PlotView);
            plotView.Model = CreatePlotModel(warranty.GetRemainingPercentage());

            var titleView = view.FindViewById<TextView>(Resource.Id.txtTitle);
            var dateView = view.FindViewById<TextView>(Resource.Id.txtDate);
            titleView.Text = warranty.Title;
            var date = App.Instance.Culture.TextInfo.ToTitleCase(warranty.GetEndDateString());
            // A days-left value of 0 or more takes text_12 as its prefix, and a negative value
            // takes text_13. The end date is title-cased with the app culture first.
            dateView.Text = (warranty.GetRemainingDays() >= 0 ? (Fragment.BaseActivity.GetText(Resource.String.text_12) + " ") : (Fragment.BaseActivity.GetText(Resource.String.text_13) + " ")) + date;

            return view;
        }
    }
}
