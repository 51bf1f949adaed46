/*
 * Contributes one field to the partial DataLogTab class: a list of LocateLog entries, typed as
 * IList so any list implementation can back it.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Xceed.Wpf.Toolkit;
using System.Collections;
using CsvHelper;
using System.Windows.Controls.Primitives;
using KMLCore;
using DocumentFormat.OpenXml.Spreadsheet;
using DocumentFormat.OpenXml.Vml.Spreadsheet;

namespace dorriFen
{
    public partial class DataLogTab : TabBase, INotifyPropertyChanged 
    {
        /// <summary>
        /// Holds null by default until some code assigns it.
        /// </summary>
        IList<LocateLog> locateList;

    }
}
