/*
 * Holds one alert's settings and a snapshot of its company's market figures. The values come
 * either from an add-alert server response or from the setters. Delete and edit commands pass the
 * item itself to callbacks that the owning code assigns. Chart entries come from a third callback,
 * which runs on the first read of ChartData and whose result is then kept.
 */
using GartaVel.Core.Enums;
using GartaVel.Core.Models.Base;
using System;
using System.Collections.Generic;
using Microcharts;
using MvvmCross.Commands;
using GartaVel.Core.Models.Responses;

namespace GartaVel.Core.Models
{
    public class AlertItemModel : BaseButtonsOptionModel
    {
        public AlertItemModel(){}

        /// <summary>
        /// The alert fields are copied directly from the response, while the market figures go
        /// through CompanyInfo.
        /// </summary>
        public AlertItemModel(ResponseAddAlertModel alertModel)
        {
            WatchlistId = alertModel.WatchlistId;
            Id = alertModel.Id;
            AlertWhen = alertModel.AlertWhen;
            AlertPrice = alertModel.Value;
            Title = alertModel.CompanyName;
            CompanyFullName = alertModel.CompanyFullName;

            // When CompanyInfo is null, every market figure below stays null rather than throwing.
            Open = alertModel.CompanyInfo?.Price_open;
            Close = alertModel.CompanyInfo?.Close_yesterday;
            Volume = alertModel.CompanyInfo?.Volume;
            High = alertModel.CompanyInfo?.Day_high;
            Low = alertModel.CompanyInfo?.Day_low;
            Percent = alertModel.CompanyInfo?.Change_pct;
            StockChange = alertModel.CompanyInfo?.Day_change;
            CurrentStockPrice = alertModel.CompanyInfo?.Price;
            WeekHigh = alertModel.CompanyInfo?.Week_high;
            WeekLow = alertModel.CompanyInfo?.Week_low;
            CreatedDateUtc = alertModel.CreatedDateUtc;
        }

        public long Id { get; set; }
        public string Title { get; set; }
        public double AlertPrice { get; set; }
        public AlertWhenType AlertWhen { get; set; }
        public bool IsTriggered { get; set; }
        public string CompanyFullName { get; set; }

        /// <summary>
        /// A new command is built on every read. Running it with DeleteAlert unset does nothing
        /// because of the null-conditional call.
        /// </summary>
        public IMvxCommand DeleteAlertCommand => new MvxCommand(() => { DeleteAlert?.Invoke(this); });
        public IMvxCommand EditOrDetalsAlertCommand => new MvxCommand(() => { EditAlert?.Invoke(this); });

        public Action<AlertItemModel> EditAlert { get; set; }
        public Action<AlertItemModel> DeleteAlert { get; set; }
        /// <summary>
        /// Must be assigned before ChartData is first read, since ChartData calls it without a null
        /// check.
        /// </summary>
        public Func<double?, bool, IEnumerable<Entry>> GetChartDataByVariance { get; set; }

        public long WatchlistId { get; set; }

        public double? Open { get; set; }
        public double? Close { get; set; }
        public double? Volume { get; set; }
        public double? High { get; set; }
        public double? Low { get; set; }
        public double? WeekHigh { get; set; }
        public double? WeekLow { get; set; }

        public double? Variance { get; set; }
        public double? CurrentStockPrice { get; set; }
        public double? Percent { get; set; }
        public double? StockChange { get; set; }
        public double? VolumeAverage { get; set; }
        public DateTime? CreatedDateUtc { get; set; }

        private IEnumerable<Entry> _chartData;
        public IEnumerable<Entry> ChartData
        {
            get
            {
                // The first non-null result is kept, so later changes to Variance or IsTriggered
                // do not alter the chart. A null result is not kept, so the callback runs again on
                // the next read.
                _chartData = _chartData ?? GetChartDataByVariance(Variance, IsTriggered);
                return _chartData;
            }
        }
    }
}
