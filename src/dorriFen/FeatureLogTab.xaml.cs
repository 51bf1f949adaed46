/*
 * Loads feature-coding definitions (features with a name, a code, and list or string attributes)
 * from XML feature libraries, text, xlsx or JSON files. It lets the user edit them and converts
 * them to and from a 65536-byte buffer for download to a locator. After a file load the page
 * prints a summary with limit warnings, rebuilds the tree and trial-packs the buffer. PackData
 * writes a legacy layout whose records cite pool strings by position, or, through ToPB, a protobuf
 * config that cites them by byte offset. UnpackData and FromPB read both back, and validXmlData
 * gates both packers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using System.Text;
using System.IO;
using CsvHelper.Configuration;
using System.Globalization;
using dorriFen.protobuf;
using dorriFen.Properties;
using ProtoBuf;
using dorriFen;
using ProtoBuf.gen;
using Attribute = dorriFen.protobuf.Attribute;


namespace dorriFen
{
    /// <summary>
    /// Interaction logic for FeatureLogTab.xaml
    /// </summary>
    public partial class FeatureLogTab : CfgTabBase
    {
        /// <summary>
        /// Gates PackData and ToPB. It is set true once an open, edit, unpack or FromPB has filled
        /// featureDefinitions, and false by each parser before it starts, by ClearAllItems and by
        /// ClearPage.
        /// </summary>
        bool validXmlData = false;

        // open I/O file
        List<FeatureDefinition> featureDefinitions = null;
        /// <summary>
        /// String pool shared by the pack and unpack helpers. Legacy records hold a string's
        /// position in this list, while the protobuf form turns positions into byte offsets with
        /// getCharIndex. PackData, ToPB, FromPB and the legacy branch of UnpackData each start it
        /// from a new list.
        /// </summary>
        List<string> strings = null;

        /// <summary>
        /// Entry order matters: the dialog's 1-based FilterIndex is compared with the FILE_TYPE_
        /// constants below to pick a parser, so reordering these entries needs the constants
        /// changed to match.
        /// </summary>
        const string fileFilter = "Trimble XML Files (*.fxl;*.xml)|*.fxl;*.xml|Text Files (*.txt)|*.txt|Excel Files (*.xlsx)|*.xlsx|VXJ Files (*.vxj)|*.vxj";
        const int FILE_TYPE_TRIMBLE_XML = 1;
        const int FILE_TYPE_SIMPLE_TEXT = 2;
        const int FILE_TYPE_EXCEL_SPREADSHEET = 3;
        const int FILE_TYPE_VXJ_JSON = 4;

        /// <summary>
        /// Upper bound on the feature count read from a legacy buffer; a count field of 201 or more
        /// makes UnpackData abandon the buffer and leave the page empty.
        /// </summary>
        const int MAX_NUM_FEATURES = 200;
        /// <summary>
        /// Longest shared leading run of characters allowed between two attribute names of one
        /// feature; showSummary warns only when a pair shares 33 or more.
        /// </summary>
        const int maximumMatchesAllowed = 32;
        /// <summary>
        /// Largest string attribute Size accepted without a warning; 64 passes, 65 raises one.
        /// </summary>
        const int maxStringAttributeSize = 64;

        //
        public override byte[] dataArray { 
            get { return _da; }
            set { _da = value; }
        }

        /// <summary>
        /// Total bytes written by the legacy PackData, read little-endian from bytes 2..5;
        /// UnpackData uses it to find where the string pool ends. Example: bytes 2E 00 00 00 give
        /// 46.
        /// </summary>
        private int totalSizeUsed
        {
            get { return dataArray[2] + (dataArray[3] << 8) + (dataArray[4] << 16) + (dataArray[5] << 24); }
        }

        /// <summary>
        /// Backing store for dataArray. Its 65536 bytes cap the packed page; a legacy pack that
        /// runs past the end throws, which the open handler reports as a file that is possibly too
        /// big.
        /// </summary>
        private byte[] _da = new byte[65536];

        /// <summary>
        /// Sets the page's download target, security levels, lock-state icons, flash target and
        /// browse folder, then calls ClearData.
        /// </summary>
        public FeatureLogTab()
        {
            InitializeComponent();
            DownloadTarget = DOWNLOAD_TARGET.FeatureLog;
            SupervisorLock = 0; // allow display initially
            imageDefault = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/MyLocator3;component/Images/group-black.png", UriKind.Absolute));
            imageUnlocked = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/MyLocator3;component/Images/group-green.png", UriKind.Absolute));
            imageLocked1 = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/MyLocator3;component/Images/group-amber.png", UriKind.Absolute));
            imageLocked2 = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/MyLocator3;component/Images/group-red.png", UriKind.Absolute));
            btnDownload.IsEnabled = true;
            SecurityLevelEdit = (int)SUPERVISOR_LEVEL.UserMode;
            SecurityLevelWrite = (int)SUPERVISOR_LEVEL.UserMode;
            PageIntroducedAtFileVersion = 4;
            locatorTargetAddress = 0x790000;  // ADDR_FLASH_CONFIG_2.  Could change in the future
            browseDirectory = Settings.Default.browseDirFeatureLog;
            ClearData();
            // featureDefinitions is still null here until a load, edit, unpack or ClearPage
            // assigns it; leaving this flag false keeps PackData and ToPB from reading it in the
            // meantime.
            validXmlData = false;
            ConfigArea = ProtocolBufferConfig.ConfigAreaType.FeatureLog;
        }

        /// <summary>
        /// Rebuilds the tree from featureDefinitions under one root node. Each feature's children
        /// follow the order the packers write: mandatory string attributes, then list attributes
        /// with their items as children, then optional string attributes. It dereferences the list
        /// directly, so it is called only after the list has been assigned.
        /// </summary>
        public void LoadTreeView()
        {
            TreeView1.Items.Clear();
            TreeMenuItem tmiFeatures = new TreeMenuItem() { Title = "Feature Definitions" };

            for (int i = 0; i < featureDefinitions.Count; i++)
            {
                var feature = featureDefinitions[i];

                TreeMenuItem tmiPnt = new TreeMenuItem() { Title = feature.Name };

                for (int r = 0; r < feature.StringAttributes.Count; r++)
                {
                    var stringAttribute = featureDefinitions[i].StringAttributes[r];

                    // Mandatory string attributes go first; the same loop with the test reversed
                    // adds the optional ones after the list attributes.
                    if (stringAttribute.Mandatory)
                    {
                        TreeMenuItem tmiSA = new TreeMenuItem() { Title = stringAttribute.Name };
                        tmiPnt.Items.Add(tmiSA);
                    }
                }

                for (int r = 0; r < feature.ListAttributes.Count; r++)
                {
                    var listAttribute = featureDefinitions[i].ListAttributes[r];

                    TreeMenuItem tmiLI = new TreeMenuItem() { Title = listAttribute.Name };
                    for (int j = 0; j < listAttribute.AttributeItems.Count; j++)
                    {
                        tmiLI.Items.Add(new TreeMenuItem() { Title = listAttribute.AttributeItems[j] });
                    }
                    tmiPnt.Items.Add(tmiLI);
                }

                for (int r = 0; r < feature.StringAttributes.Count; r++)
                {
                    var stringAttribute = featureDefinitions[i].StringAttributes[r];

                    if (!stringAttribute.Mandatory)
                    {
                        TreeMenuItem tmiSA = new TreeMenuItem() { Title = stringAttribute.Name };
                        tmiPnt.Items.Add(tmiSA);
                    }
                }

                tmiFeatures.Items.Add(tmiPnt);
            }

            TreeView1.Items.Add(tmiFeatures);
        }

        /// <summary>
        /// Opens FeatureEditor on the current list. On OK it takes the list the editor returns,
        /// reprints the summary and tree, and marks the configuration file as changed; cancelling
        /// leaves everything as it was.
        /// </summary>
        private void ClickbtnEdit(object sender, RoutedEventArgs e)
        {
            FeatureEditor editor = new FeatureEditor(featureDefinitions);

            if (editor.ShowDialog() == true)
            {
                featureDefinitions = editor.get_editedFeatureDefinitions();
                // Edited definitions are packed on download even when none were loaded before.
                validXmlData = true;

                tb.Text = string.Format("\nEdited OK");
                showSummary();
                LoadTreeView();
                AppManager.FileDirty = true;
            };
        }

        private void ClickbtnClear(object sender, RoutedEventArgs e)
        {
            ClearPage();
        }

        /// <summary>
        /// Downloads only while the connected locator reports itself configurable; otherwise the
        /// click does nothing.
        /// </summary>
        private void ClickbtnDownload(object sender, RoutedEventArgs e)
        {
            if (AppManager.locatorInstance.IsConfigurable)
            {
                (Application.Current.MainWindow as MainWindow).DownloadPage(this);
            }
        }

        /// <summary>
        /// Writes the current definitions as indented camelCase JSON wrapped in a JsonFD object and
        /// remembers the chosen folder. Any failure, from the dialog through file creation and
        /// serialization, ends in one warning box.
        /// </summary>
        private void ClickbtnSaveFile(object sender, RoutedEventArgs e)
        {
            try
            {
                SaveFileDialog dialog = new SaveFileDialog();
                dialog.FileName = "Features.vxj";
                dialog.Filter = "VXJ Files (*.vxj)|*.vxj";
                if (browseDirectory != null)
                    dialog.InitialDirectory = browseDirectory;

                if (dialog.ShowDialog() == true)
                {
                    FileInfo fi = new FileInfo(dialog.FileName);
                    browseDirectory = fi.DirectoryName;
                    Settings.Default.browseDirFeatureLog = browseDirectory;
                    using (StreamWriter txtOut = File.CreateText(fi.FullName))
                    {
                        JsonSerializer js = new JsonSerializer
                        {
                            Formatting = Newtonsoft.Json.Formatting.Indented,
                            ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver
                            {
                                NamingStrategy = new Newtonsoft.Json.Serialization.CamelCaseNamingStrategy()
                            }
                        };

                        js.Serialize(txtOut, new JsonFD { featureDefinitions = featureDefinitions });
                    }
                }
            }
            catch (Exception)
            {
                MessageBox.Show(Properties.Resources.TheFileCouldNotBeWritten, "Feature Log Save Error", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Loads a definition file. The parser is chosen by the filter selected in the dialog, not
        /// by the file's extension, so a file opened while the spreadsheet filter is selected goes
        /// to parseXlsx whatever its name.
        /// </summary>
        private void featureLogOpenFileClick(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();

            if (browseDirectory != null)
            {
                if (Directory.Exists(browseDirectory))
                    openFileDialog.InitialDirectory = browseDirectory;
            }

            openFileDialog.Filter = fileFilter;
            // Restores the filter used last time, so the next open defaults to the same parser.
            openFileDialog.FilterIndex = Settings.Default.FilterIndexLogFeature;

            if (openFileDialog.ShowDialog() == true)
            {
                try
                {
                    FileInfo fi = new FileInfo(openFileDialog.FileName);
                    browseDirectory = fi.DirectoryName;
                    Settings.Default.browseDirFeatureLog = browseDirectory;

                    Settings.Default.FilterIndexLogFeature = openFileDialog.FilterIndex;
                    if (openFileDialog.FilterIndex == FILE_TYPE_TRIMBLE_XML)
                        parseTrimble(openFileDialog.FileName);
                    else if (openFileDialog.FilterIndex == FILE_TYPE_SIMPLE_TEXT)
                        parseTxt(openFileDialog.FileName);
                    else if (openFileDialog.FilterIndex == FILE_TYPE_EXCEL_SPREADSHEET)
                        parseXlsx(openFileDialog.FileName);
                    else if (openFileDialog.FilterIndex == FILE_TYPE_VXJ_JSON)
                        parseJson(openFileDialog.FileName);
                    // parseTrimble, parseTxt and parseJson catch their own parse errors and return
                    // normally. A partly read file therefore still reaches the summary, tree and
                    // trial pack with the features gathered so far; parseXlsx errors skip straight
                    // to the outer catch instead.
                    validXmlData = true;
                    tb.Text = string.Format("\nFile loaded: {0}", fi.Name);

                    showSummary();
                    LoadTreeView();
                    AppManager.FileDirty = true;

                    try
                    {
                        // Trial legacy pack into dataArray. An exception here, such as an index
                        // past the end of the 65536-byte buffer, clears the whole page so no
                        // half-written data is left behind.
                        PackData();
                    }
                    catch
                    {
                        string msg = string.Format($"Error reading file.  Possibly too big.");
                        tb.Text += "\nWarning: " + msg;
                        MessageBox.Show(msg, "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                        ClearPage();
                    }
                }
                catch (Exception)
                {
                    // Reached when the file cannot be opened, or when a parser throws past its own
                    // handling, for example parseXlsx on a workbook with no shared-string part.
                    MessageBox.Show(Properties.Resources.TheFileCouldNotBeRead, Properties.Resources.FileOpen, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }

        /// <summary>
        /// Keeps the longest string seen so far. It replaces longest and length only when s is
        /// strictly longer, so among equal lengths the first wins. Example: with length 4 from
        /// "Pole", "Tree" changes nothing and "Hydrant" sets 7.
        /// </summary>
        void updateLongest(string s, ref string longest, ref int length)
        {
            if (s.Length > length)
            {
                length = s.Length;
                longest = s;
            }
        }

        /// <summary>
        /// Same rule, but it compares a given size instead of the string's length; it is used for
        /// string attributes' Size, where s is only the name to report.
        /// </summary>
        void updateLongest(int size, string s, ref string longest, ref int length)
        {
            if (size > length)
            {
                length = size;
                longest = s;
            }
        }

        // count the matching characters
        int countMatchingChars(string a, string b)
        {
            // Length of the common leading run of a and b, stopping at the first difference or at
            // the end of the shorter string. Example: "Depth1" and "Depth2" give 5; "Pipe" and
            // "Pipeline" give 4.
            var count = 0;
            int length = a.Length > b.Length ? b.Length : a.Length;

            for (int i = 0; i < length; i++)
            {
                if (a[i] != b[i])
                    break;
                count++;
            }

            return count;
        }

        /// <summary>
        /// Appends counts and maxima to the text box and shows a warning box for each limit broken.
        /// The limits are a feature code of 10 or more characters, a name of 48 or more, a string
        /// attribute Size above 64, a repeated feature code, or two attribute names in one feature
        /// sharing more than 32 leading characters. It only reports; the definitions are not
        /// changed.
        /// </summary>
        private void showSummary()
        {
            // Lengths at or above these fail, so codes may have up to 9 characters and names up to
            // 47; UnpackData's 9-character code truncation agrees with the first limit.
            const int FEATURE_CODE_MAX_SIZE = 10;
            const int FEATURE_NAME_MAX_SIZE = 48;

            // info
            int featureCount = featureDefinitions.Count;
            tb.Text += string.Format("\nFeatures = {0}", featureCount);

            int totalAttributes = 0;
            int totalItems = 0;

            int maxAttributes = 0;
            int maxItems = 0;

            string longestFeatureCode = "";
            string longestFeatureName = "";
            string longestListAttributeName = "";
            string longestStringAttributeName = "";

            string longestListItemName = "";
            string longestStringAttributeDescription = "";
            string longestListAttributeDescription = "";
            string longestStringAttributes = "";

            string maxAttributesName = "";
            string maxItemsName = "";
            List<string> featureCodes = new List<string>();
            List<string> attributeNames = new List<string>();
            bool notUnique = false;
            string notUniqueName = string.Empty;

            int codeLength = 0;
            int nameLength = 0;
            
            int attributeNameLength = 0;
            int itemNameLength = 0;
            int attribDescLength = 0;

            int stringAttributeLength = 0;

            int mostMatching = 0;
            string mostMatchingName = "";

            for (int i = 0; i < featureCount; i++)
            {
                var feature = featureDefinitions[i];

                updateLongest(feature.Name, ref longestFeatureName, ref nameLength);

                // string has been registered
                if (featureCodes.Contains(feature.Code))
                {
                    notUnique = true;
                    notUniqueName = feature.Code;
                }
                else
                {
                    // Only the first occurrence of a code is recorded and measured; later repeats
                    // just set the flag, and notUniqueName ends up holding the last repeated code
                    // found.
                    featureCodes.Add(feature.Code);
                    updateLongest(feature.Code, ref longestFeatureCode, ref codeLength);
                }

                // summary attributes and max
                int tmp = feature.ListAttributes.Count + feature.StringAttributes.Count;
                // Both attribute kinds count together; maxAttributesName keeps the first feature
                // to reach the highest count, since ties do not replace it.
                totalAttributes += tmp;
                if (tmp > maxAttributes)
                {
                    maxAttributes = tmp;
                    maxAttributesName = feature.Name;
                }

                List<string> combinedListString = new List<string>();
                for (int j = 0; j < feature.ListAttributes.Count; j++)
                {
                    attributeNames.Add(feature.ListAttributes[j].Name);
                    combinedListString.Add(feature.ListAttributes[j].Name);

                    updateLongest(feature.ListAttributes[j].Name, ref longestListAttributeName, ref attributeNameLength);
                    updateLongest(feature.ListAttributes[j].Description, ref longestListAttributeDescription, ref attribDescLength);

                    ListAttribute listAttributes = featureDefinitions[i].ListAttributes[j];

                    // summary items
                    totalItems += listAttributes.AttributeItems.Count;
                    // maxItems tracks the single list attribute with the most items across all
                    // features, reported as Feature/Attribute.
                    if (listAttributes.AttributeItems.Count > maxItems)
                    {
                        maxItems = listAttributes.AttributeItems.Count;
                        maxItemsName = feature.Name + "/" + listAttributes.Name;
                    }

                    for (int k = 0; k < listAttributes.AttributeItems.Count; k++)
                    {
                        updateLongest(listAttributes.AttributeItems[k], ref longestListItemName, ref itemNameLength);
                    }
                }

                for (int j = 0; j < feature.StringAttributes.Count; j++)
                {
                    attributeNames.Add(feature.StringAttributes[j].Name);
                    combinedListString.Add(feature.StringAttributes[j].Name);

                    // attributeNameLength and attribDescLength are shared with the list loop
                    // above, so a string attribute name or description is recorded only when it is
                    // also longer than every list one seen so far.
                    updateLongest(feature.StringAttributes[j].Name, ref longestStringAttributeName, ref attributeNameLength);
                    updateLongest(feature.StringAttributes[j].Description, ref longestStringAttributeDescription, ref attribDescLength);
                    updateLongest(feature.StringAttributes[j].Size, feature.StringAttributes[j].Name, ref longestStringAttributes, ref stringAttributeLength);
                }

                // Compares every unordered pair of attribute names within this feature, list and
                // string names together; names in different features are not compared. Example:
                // "Surface condition of the road segment north" and "Surface condition of the road
                // segment south" share 38 characters and raise the warning below.
                for (int j = 0; j < combinedListString.Count; j++)
                {
                    for (int k = j + 1; k < combinedListString.Count; k++)
                    {
                        int myCount = countMatchingChars(combinedListString[j], combinedListString[k]);
                        if (myCount > mostMatching)
                        {
                            mostMatching = myCount;
                            mostMatchingName = feature.Name + "/" + combinedListString[j] + "+" + combinedListString[k];
                        }
                    }
                }
            }

            string attribStr = string.Format("\nAttributes = {0}", totalAttributes);
            tb.Text += attribStr;
            if (totalAttributes > 0)
            {
                string maxStr = string.Format("\nMax Attributes = {0} ({1})", maxAttributes, maxAttributesName);
                tb.Text += maxStr;
            }

            string itemStr = string.Format("\nItems = {0}", totalItems);
            tb.Text += itemStr;
            if (totalItems > 0)
            {
                string itemMaxStr = string.Format("\nMax Items = {0} ({1})", maxItems, maxItemsName);
                tb.Text += itemMaxStr;
            }

            // check for errors
            if (codeLength >= FEATURE_CODE_MAX_SIZE)
            {
                string msg = string.Format($"Feature Code ({longestFeatureCode}) exceeds maximum length.");
                tb.Text += "\nWarning: " + msg;
                MessageBox.Show(msg, "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            if (nameLength >= FEATURE_NAME_MAX_SIZE)
            {
                string msg = string.Format($"Feature Name ({longestFeatureName}) exceeds maximum length.");
                tb.Text += "\nWarning: " + msg;
                MessageBox.Show(msg, "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            if (stringAttributeLength > maxStringAttributeSize)
            {
                string msg = string.Format($"String Attribute ({longestStringAttributes}) exceeds maximum size ({stringAttributeLength}>{maxStringAttributeSize}).");
                tb.Text += "\nWarning: " + msg;
                MessageBox.Show(msg, "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            if (notUnique)
            {
                string msg = string.Format($"There is at least one non-unique Feature Code ({notUniqueName})");
                tb.Text += "\nWarning: " + msg;
                MessageBox.Show(msg, "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            if (mostMatching > maximumMatchesAllowed)
            {
                // The test is on shared prefix length, so two short identical names such as
                // "Depth" and "Depth" (5 matching) raise no warning here.
                string msg = string.Format($"There are non-unique Attribute Names ({mostMatchingName})");
                tb.Text += "\nWarning: " + msg;
                MessageBox.Show(msg, "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        // XML parsing
        bool IsNameAndCodeValid(string name, string code)
        {
            // True only when both values are non-null and contain a non-whitespace character; the
            // text, xlsx and JSON loaders use it to drop rows, while XML features are not checked.
            var nameIsValid = !string.IsNullOrWhiteSpace(name);
            var codeIsValid = !string.IsNullOrWhiteSpace(code);

            return nameIsValid && codeIsValid;
        }

        /// <summary>
        /// Appends one FeatureDefinition per FeatureCodingDefinitions/FeatureDefinitions/nodeType
        /// element, with its list attributes and any string attribute named Barcode, each kind
        /// ordered required first. A missing Name, Code or EntryMethod attribute throws
        /// NullReferenceException, which ends the parse in parseTrimble's catch with the features
        /// added so far kept.
        /// </summary>
        void extractNodes(XmlDocument doc, string nodeType)
        {
            List<ListAttribute> combinedListAttributes, requiredListAttributes, notRequiredListAttributes;
            List<StringAttribute> combinedStringAttributes, requiredStringAttributes, notRequiredStringAttributes;

            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(doc.NameTable);
            // XPath 1.0 cannot match elements in a default namespace without a prefix, so the
            // document element's namespace is bound to the prefix ns used in every query below.
            namespaceManager.AddNamespace("ns", doc.DocumentElement.NamespaceURI);

            string xpath = String.Format("//ns:FeatureCodingDefinitions/ns:FeatureDefinitions/ns:{0}", nodeType);
            var featureDefsPoint = doc.DocumentElement.SelectNodes(xpath, namespaceManager);
            foreach (XmlNode node in featureDefsPoint)
            {
                var name = node.Attributes["Name"].InnerText;
                var code = node.Attributes["Code"].InnerText;
                combinedListAttributes = new List<ListAttribute>();
                requiredListAttributes = new List<ListAttribute>();
                notRequiredListAttributes = new List<ListAttribute>();

                // List Attributes
                foreach (XmlNode childNode in node.SelectNodes("ns:Attributes/ns:ListAttribute", namespaceManager))
                {
                    var listName = childNode.Attributes["Name"].InnerText;

                    // Any EntryMethod other than Required, compared without regard to case, counts
                    // as optional.
                    bool isRequired = string.Equals(childNode.Attributes["EntryMethod"].InnerText, "Required", StringComparison.InvariantCultureIgnoreCase);

                    string description;
                    var desc = childNode.Attributes.GetNamedItem("Description");
                    // A missing Description becomes the literal placeholder text, which is then
                    // packed as an ordinary string.
                    if (desc == null)
                        description = "<No Description>";
                    else
                        description = desc.InnerText;

                    var listItems = new List<string>();
                    // Each child node of every ListItems element becomes an item through its inner
                    // text; unlike parseJson, blank items are kept.
                    foreach (var childNode1 in childNode.SelectNodes("ns:ListItems", namespaceManager))
                    {
                        foreach (var childNode2 in ((XmlNode)childNode1).ChildNodes)
                        {
                            listItems.Add(((XmlNode)childNode2).InnerText);
                        }
                    }

                    var listAttribute = new ListAttribute(listName, description, isRequired, listItems);
                    if (isRequired)
                    {
                        requiredListAttributes.Add(listAttribute);
                    }
                    else
                    {
                        notRequiredListAttributes.Add(listAttribute);
                    }
                }

                // Required list attributes come first, each group in file order: optional A,
                // required B and optional C become B, A, C.
                combinedListAttributes.AddRange(requiredListAttributes);
                combinedListAttributes.AddRange(notRequiredListAttributes);

                // String Attributes
                combinedStringAttributes = new List<StringAttribute>();
                requiredStringAttributes = new List<StringAttribute>();
                notRequiredStringAttributes = new List<StringAttribute>();
                foreach (XmlNode childNode in node.SelectNodes("ns:Attributes/ns:StringAttribute", namespaceManager))
                {
                    var stringName = childNode.Attributes["Name"].InnerText;
                    bool isBarCodeData = string.Equals(stringName, "Barcode", StringComparison.InvariantCultureIgnoreCase);
                    bool isRequired = string.Equals(childNode.Attributes["EntryMethod"].InnerText, "Required", StringComparison.InvariantCultureIgnoreCase);


                    string description;
                    var desc = childNode.Attributes.GetNamedItem("Description");
                    if (desc == null)
                        description = "<No Description>";
                    else
                        description = desc.InnerText;

                    // String attributes other than one named Barcode, in any case, are read but
                    // discarded.
                    if (isBarCodeData)
                    {
                        string szLengthString;
                        var szLength = childNode.Attributes.GetNamedItem("MaximumLength");
                        if (szLength == null)
                            szLengthString = "0";
                        else
                            szLengthString = szLength.Value;
                        // MaximumLength becomes the attribute's Size, or 0 when absent; a
                        // non-integer value throws and ends the parse in parseTrimble's catch.
                        var size = Int32.Parse(szLengthString);

                        var stringAttribute = new StringAttribute(stringName, description, isRequired, size);
                        if (isRequired)
                        {
                            requiredStringAttributes.Add(stringAttribute);
                        }
                        else
                        {
                            notRequiredStringAttributes.Add(stringAttribute);
                        }
                    }
                }

                combinedStringAttributes.AddRange(requiredStringAttributes);
                combinedStringAttributes.AddRange(notRequiredStringAttributes);

                featureDefinitions.Add(new FeatureDefinition(name, code, combinedListAttributes, combinedStringAttributes));
            }
        }

        /// <summary>
        /// Parses an XML feature library into a fresh list, adding point definitions first and line
        /// definitions after. Any failure shows one message and returns normally, leaving the
        /// features gathered up to that point for the caller.
        /// </summary>
        void parseTrimble(string filename)
        {
            validXmlData = false;
            featureDefinitions = new List<FeatureDefinition>();
            try
            {
                XmlDocument doc = new XmlDocument();

                doc.Load(filename);

                extractNodes(doc, "PointFeatureDefinition");
                extractNodes(doc, "LineFeatureDefinition");
            }
            catch
            {
                MessageBox.Show(Properties.Resources.TheFileCouldNotBeRead, "Feature Logging", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Row shape for parseTxt: CsvHelper maps each semicolon-separated record onto these two
        /// properties.
        /// </summary>
        class SimpleFeature
        {
            public string Name { get; set; }
            public string Code { get; set; }
        }

        /// <summary>
        /// Reads a headerless, semicolon-separated text file with one feature per row, producing
        /// features with no attributes; rows whose name or code is blank are skipped. Opening the
        /// file happens outside the try, so a missing file throws to the caller.
        /// </summary>
        void parseTxt(string fileName)
        {
            validXmlData = false;
            featureDefinitions = new List<FeatureDefinition>();

            using (TextReader fileReader = File.OpenText(fileName))
            {
                var csv = new CsvHelper.CsvReader(fileReader, CultureInfo.InvariantCulture);
                csv.Configuration.HasHeaderRecord = false;
                csv.Configuration.Delimiter = ";";

                try
                {
                    // GetRecords is lazy, so malformed rows throw while the foreach runs; the try
                    // around the loop keeps the rows read before the error.
                    var records = csv.GetRecords<SimpleFeature>();

                    foreach (var record in records)
                    {
                        if (IsNameAndCodeValid(record.Name, record.Code))
                        {
                            featureDefinitions.Add(new FeatureDefinition(record.Name, record.Code, new List<ListAttribute>(), new List<StringAttribute>()));
                        }
                    }
                }
                catch
                {
                    MessageBox.Show(Properties.Resources.TheFileCouldNotBeRead, "Feature Logging", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }

        /// <summary>
        /// Reads the name and code from the first two cells of every row of the first worksheet,
        /// producing features with no attributes. Every row, including any heading row, is kept
        /// when both values are non-blank; exceptions are not caught here and reach the open
        /// handler.
        /// </summary>
        void parseXlsx(string fileName)
        {
            validXmlData = false;
            featureDefinitions = new List<FeatureDefinition>();

            // FileShare.ReadWrite lets the file be opened even while another program has it open
            // for writing.
            using (FileStream openFileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (SpreadsheetDocument document = SpreadsheetDocument.Open(openFileStream, false))
                {
                    WorkbookPart workbookPart = document.WorkbookPart;
                    // First() throws InvalidOperationException when the workbook has no
                    // shared-string part.
                    SharedStringTable sst = workbookPart.GetPartsOfType<SharedStringTablePart>().First().SharedStringTable;

                    foreach (Row r in workbookPart.WorksheetParts.First().Worksheet.Descendants<Row>())
                    {
                        IEnumerable<Cell> cells = r.Elements<Cell>();
                        // ElementAt counts the cell elements stored in the row, not columns, so an
                        // unstored empty column A shifts the values left. A row with fewer than
                        // two stored cells throws.
                        var name = getSharedString(sst, cells.ElementAt(0));
                        var code = getSharedString(sst, cells.ElementAt(1));

                        if (IsNameAndCodeValid(name, code))
                        {
                            featureDefinitions.Add(new FeatureDefinition(name, code, new List<ListAttribute>(), new List<StringAttribute>()));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the attribute with AttributeItems replaced by a new list holding only the items
        /// that are non-null and not all whitespace, in their original order. Example: ["Good", "",
        /// " ", "Poor"] becomes ["Good", "Poor"].
        /// </summary>
        ListAttribute removeBlankAttributeItems(ListAttribute a)
        {
            List<string> newAttributeItems = new List<string>();
            ListAttribute rtn = a;

            for (int i = 0; i < a.AttributeItems.Count; i++)
            {
                if (!string.IsNullOrWhiteSpace(rtn.AttributeItems[i]))
                    newAttributeItems.Add(rtn.AttributeItems[i]);
            }

            rtn.AttributeItems = newAttributeItems;
            return rtn;
        }

        /// <summary>
        /// Loads a .vxj JSON file whose root object holds a "Feature Definitions" array; a file
        /// without that key yields an empty list and no error. Each feature with a valid name and
        /// code gets empty lists for missing attribute arrays, its Type fields set, blank list
        /// items dropped, and required attributes moved ahead of optional ones.
        /// </summary>
        void parseJson(string fileName)
        {
            validXmlData = false;
            featureDefinitions = new List<FeatureDefinition>();

            try
            {
                using (StreamReader sr = File.OpenText(fileName))
                {
                    using (JsonTextReader reader = new JsonTextReader(sr))
                    {
                        JObject o2 = (JObject)JToken.ReadFrom(reader);
                        if (o2["Feature Definitions"] != null)
                        {
                            foreach (JToken token in o2["Feature Definitions"].Children().ToList())
                            {
                                var feature = token.ToObject<FeatureDefinition>();
                                if (IsNameAndCodeValid(feature.Name, feature.Code))
                                {
                                    if (feature.StringAttributes == null)
                                    {
                                        feature.StringAttributes = new List<StringAttribute>();
                                    }
                                    else
                                    {
                                        List<StringAttribute> combinedStringAttributes = new List<StringAttribute>();
                                        List<StringAttribute> requiredStringAttributes = new List<StringAttribute>();
                                        List<StringAttribute> notRequiredStringAttributes = new List<StringAttribute>();

                                        foreach (var a in feature.StringAttributes)
                                        {
                                            // Type is forced whatever the JSON held, because
                                            // packStringAttribute and packListAttribute write it
                                            // into each record and UnpackData and
                                            // makePBlistAttribute decide the kind from it.
                                            a.Type = ATTRIBUTE_TYPE.ATTRIBUTE_STRING;
                                            if (a.Mandatory)
                                            {
                                                requiredStringAttributes.Add(a);
                                            }
                                            else
                                            {
                                                notRequiredStringAttributes.Add(a);
                                            }
                                        }
                                        // Stable partition: required attributes first, each group
                                        // kept in file order.
                                        combinedStringAttributes.AddRange(requiredStringAttributes);
                                        combinedStringAttributes.AddRange(notRequiredStringAttributes);
                                        feature.StringAttributes = combinedStringAttributes;
                                    }

                                    if (feature.ListAttributes == null)
                                    {
                                        feature.ListAttributes = new List<ListAttribute>();
                                    }
                                    else
                                    {
                                        List<ListAttribute> combinedListAttributes = new List<ListAttribute>();
                                        List<ListAttribute> requiredListAttributes = new List<ListAttribute>();
                                        List<ListAttribute> notRequiredListAttributes = new List<ListAttribute>();
                                        foreach (var a in feature.ListAttributes)
                                        {
                                            // Blank items are removed before packing, so they take
                                            // no pool entries or item slots.
                                            ListAttribute b = removeBlankAttributeItems(a);
                                            b.Type = ATTRIBUTE_TYPE.ATTRIBUTE_LIST;

                                            if (b.Mandatory)
                                            {
                                                requiredListAttributes.Add(b);
                                            }
                                            else
                                            {
                                                notRequiredListAttributes.Add(b);
                                            }
                                        }
                                        combinedListAttributes.AddRange(requiredListAttributes);
                                        combinedListAttributes.AddRange(notRequiredListAttributes);
                                        feature.ListAttributes = combinedListAttributes;
                                    }

                                    featureDefinitions.Add(feature);
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                MessageBox.Show(Properties.Resources.TheFileCouldNotBeRead, "Feature Logging", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Returns a cell's text. A shared-string cell holds an index into the table, resolved
        /// here. Any other cell with a value returns the stored text as is, so a numeric code 12
        /// comes back as "12", and a cell without a value gives an empty string.
        /// </summary>
        string getSharedString(SharedStringTable sst, Cell c)
        {
            string rtn = string.Empty;

            if (c.DataType != null && c.DataType == CellValues.SharedString)
            {
                int i = int.Parse(c.CellValue.Text);
                rtn = sst.ChildElements[i].InnerText;
            }
            else if (c.CellValue != null)
            {
                rtn = c.CellValue.Text;
            }

            return rtn;
        }

        // unpacking util functions for PACK format
        ListAttribute unpackListAttribute(ref uint idx)
        {
            // Reads the body of a legacy list attribute record after the caller has consumed its
            // length and type. The fields are name index, description index, mandatory flag and
            // item count, then one pool index per item, each a little-endian 16-bit value. idx is
            // advanced past the record: a count of 3 moves it by 8 + 6 = 14 bytes.
            ushort stringIdx;

            // name
            stringIdx = (ushort)(dataArray[idx] | dataArray[idx + 1] << 8);
            string name = strings[stringIdx];
            idx += 2;

            // shortDescription
            stringIdx = (ushort)(dataArray[idx] | dataArray[idx + 1] << 8);
            string desc = strings[stringIdx];
            idx += 2;

            // mandatory
            bool mandatory = ((ushort)(dataArray[idx] | dataArray[idx + 1] << 8) != 0) ? true : false;
            idx += 2;

            // number of attributes
            ushort lengthA = (ushort)(dataArray[idx] | dataArray[idx + 1] << 8);
            idx += 2;

            // load attribute items
            List<string> attributeItems = new List<string>();
            for (int i = 0; i < lengthA; i++)
            {
                stringIdx = (ushort)(dataArray[idx] | dataArray[idx + 1] << 8);
                // An index outside strings throws ArgumentOutOfRangeException, which UnpackData
                // does not catch, unlike its feature name and code reads.
                string item = strings[stringIdx];
                idx += 2;

                attributeItems.Add(item);
            }

            return new ListAttribute(name, desc, mandatory, attributeItems);
        }

        StringAttribute unpackStringAttribute(ref uint idx)
        {
            // Same layout as a list record up to the mandatory flag, then one 16-bit Size; idx
            // advances by 8 bytes.
            ushort stringIdx;

            // name
            stringIdx = (ushort)(dataArray[idx] | dataArray[idx + 1] << 8);
            string name = strings[stringIdx];
            idx += 2;

            // shortDescription
            stringIdx = (ushort)(dataArray[idx] | dataArray[idx + 1] << 8);
            string desc = strings[stringIdx];
            idx += 2;

            // mandatory
            bool mandatory = ((ushort)(dataArray[idx] | dataArray[idx + 1] << 8) != 0) ? true : false;
            idx += 2;

            // size
            UInt16 size = (UInt16)(dataArray[idx] | dataArray[idx + 1] << 8);
            idx += 2;

            return new StringAttribute(name, desc, mandatory, size);
        }

        /// <summary>
        /// Empties the list, text box and tree and clears validXmlData, but leaves dataArray
        /// untouched, so UnpackData and FromPB can call it before reading the buffer.
        /// </summary>
        public void ClearAllItems()
        {
            validXmlData = false;
            tb.Text = "";

            featureDefinitions = new List<FeatureDefinition>();
            featureDefinitions.Clear();

            TreeView1.Items.Clear();
        }

        // network (locator) code
        public override void UnpackData()
        {
            // Rebuilds featureDefinitions from dataArray, choosing protobuf or legacy decoding
            // from the config word, then marks the data valid and refreshes the summary and tree.
            // The two early returns in the legacy branch leave the page empty with validXmlData
            // false.
            ClearAllItems();

            // The protobuf config word (0x3FFF) leaves bit 0 set, so it is tested before the
            // legacy page's bit 0.
            var configWord = dorriFen.protobuf.ProtobufSerializer.GetConfigWord(dataArray);
            if (dorriFen.protobuf.ProtobufSerializer.IsProtobufConfig(configWord) && dorriFen.protobuf.ProtobufSerializer.IsConfigured(configWord) && configWord != 0)
            {
                Vloc3FeatureLoggingCfg cfg = ProtobufSerializer.ProtoConfigDeserialize<Vloc3FeatureLoggingCfg>(dataArray);
                featureDefinitions = this.FromPB(cfg);
            }
            else
            {
                // check if data corrupt
                if ((dataArray[0] & 0x01) != 0)
                {
                    // Bit 0 is clear in the 254 tag PackData writes, so a set bit means the buffer
                    // does not hold a legacy page, and it is left undecoded.
                    return;
                }

                // Legacy header, all little-endian: bytes 0..1 tag, 2..5 total size, 6..9 byte
                // offset of the string pool, 10..11 feature count; feature records start at byte
                // 12.
                UInt32 stringPoolOffset = dataArray[6] + ((uint)dataArray[7] << 8) + ((uint)dataArray[8] << 16) + ((uint)dataArray[9] << 24);
                UInt16 numberOfFeatures = (UInt16)(dataArray[10] + (dataArray[11] << 8));

                // sanity check as we know we won't have more than this
                if (numberOfFeatures > MAX_NUM_FEATURES)
                {
                    return;
                }

                strings = new List<string>();

                // The pool is a run of NUL-terminated UTF-8 strings up to the extra zero PackData
                // writes after the last one, the last byte of totalSizeUsed, so an empty string
                // inside it does not end it. Strings are indexed by position, not by byte offset.
                UInt32 pStrings = stringPoolOffset;
                while (pStrings < totalSizeUsed - 1)
                {
                    List<byte> temp = new List<byte>();
                    byte strng;
                    while ((strng = dataArray[pStrings++]) != 0)
                    {
                        temp.Add(strng);
                    }

                    byte[] strArray = temp.ToArray();
                    string str = System.Text.Encoding.UTF8.GetString(strArray);
                    strings.Add(str.ToString());
                }

                // unpack the primitive structures
                UInt32 primitiveArrayIndex = 12;

                for (int i = 0; i < numberOfFeatures; i++)
                {
                    // Each feature record starts with its 16-bit length, which is skipped; the
                    // fields are read in order instead.
                    primitiveArrayIndex += 2;

                    string featureName = "";
                    string featureCode = "";

                    UInt16 stringOffset;

                    // extract the strings from the buffer
                    try
                    {
                        stringOffset = (UInt16)(dataArray[primitiveArrayIndex] + (dataArray[primitiveArrayIndex + 1] << 8));
                        // Names and codes are string positions in the pool; an out-of-range
                        // position leaves the field empty rather than failing.
                        featureName = strings[stringOffset];
                    }
                    catch
                    {
                        featureName = "";
                    }

                    primitiveArrayIndex += 2;

                    try
                    {
                        stringOffset = (ushort)(dataArray[primitiveArrayIndex] + (dataArray[primitiveArrayIndex + 1] << 8));
                        var tCode = strings[stringOffset].Replace(' ', '_');
                        // Codes are normalised to at most 9 characters, with spaces turned to
                        // underscores, then upper-cased. Example: "pole base 12" becomes
                        // "pole_base_12", then "pole_base", then "POLE_BASE".
                        var strLength = tCode.Length >= 10 ? 9 : tCode.Length;

                        featureCode = tCode.Substring(0, strLength).ToUpper();
                    }
                    catch
                    {
                        featureCode = "";
                    }

                    primitiveArrayIndex += 2;

                    // Counts list and string attributes together, matching the single count
                    // PackData wrote.
                    UInt16 numAttributes = (UInt16)(dataArray[primitiveArrayIndex] + (dataArray[primitiveArrayIndex + 1] << 8));
                    primitiveArrayIndex += 2;

                    List<ListAttribute> listAttributes = new List<ListAttribute>();
                    List<StringAttribute> stringAttributes = new List<StringAttribute>();

                    for (int j = 0; j < numAttributes; j++)
                    {
                        primitiveArrayIndex += 2;  // skip length
                        var attributeType = (ATTRIBUTE_TYPE)(dataArray[primitiveArrayIndex] + (dataArray[primitiveArrayIndex + 1] << 8));
                        primitiveArrayIndex += 2;

                        switch (attributeType)
                        {
                            case ATTRIBUTE_TYPE.ATTRIBUTE_STRING:
                                StringAttribute pSa = unpackStringAttribute(ref primitiveArrayIndex);
                                stringAttributes.Add(pSa);
                                break;
                            case ATTRIBUTE_TYPE.ATTRIBUTE_LIST:
                            // Any type value other than string, including unknown ones, is decoded
                            // as a list record.
                            default:
                                ListAttribute pLa = unpackListAttribute(ref primitiveArrayIndex);
                                listAttributes.Add(pLa);
                                break;
                        }
                    }

                    featureDefinitions.Add(new FeatureDefinition(featureName, featureCode, listAttributes, stringAttributes));
                }
            }

            validXmlData = true;
            showSummary();
            LoadTreeView();
        }

        /// <summary>
        /// Linear search returning the position of the first exact, case-sensitive match, or -1.
        /// </summary>
        private int findStringIndex(string str)
        {
            // run the list
            int rtn = -1;
            for (int i = 0; i < strings.Count; i++)
            {
                if (str.Equals(strings[i]))
                {
                    rtn = i;
                    break;
                }
            }

            return rtn;
        }

        /// <summary>
        /// Returns the pool position for str, appending it when it is absent or when
        /// allowDuplicates is set. Example: with pool ["Pole", "P1"], "P1" returns 1 and leaves the
        /// pool alone, while "Tree" is appended and returns 2.
        /// </summary>
        private int addStringToList(string str, bool allowDuplicates = false)
        {
            // avoid redundancy if not allowed
            int rtn = findStringIndex(str);
            if ((rtn < 0) | allowDuplicates)
            {
                rtn = strings.Count;
                strings.Add(str);
            }

            return rtn;
        }

        // get the character (byte) index of the string
        int getCharIndex(int stringIndex)
        {
            // Byte offset of string number stringIndex in the packed pool: the sum of the UTF-8
            // length plus one terminator for every string before it. Example: pool ["Pole", "Ø",
            // "X"] gives 0, 5 and 8, since Ø takes two bytes. An index that is negative or Count
            // or more gives 0.
            int rtn = 0;
            if (stringIndex < strings.Count)
            {
                for (int i = 0; i < (stringIndex); i++)
                {
                    byte[] encoded = Encoding.UTF8.GetBytes(strings[i]);
                    int encodedSize = encoded.Length;
                    rtn += encodedSize + 1;
                }
            }
            return rtn;
        }

        /// <summary>
        /// Writes a 12-byte legacy string attribute record at idx and advances idx. The fields are
        /// length, type, name index, description index, mandatory flag and Size, each little-endian
        /// 16-bit. The length is written as zero first and patched at the end; it counts its own
        /// two bytes, so it comes out as 12.
        /// </summary>
        void packStringAttribute(ref int idx, StringAttribute attr)
        {
            int lengthIdx = idx;
            dataArray[idx++] = 0;
            dataArray[idx++] = 0;

            // elements of length header
            int type = (int)attr.Type;
            dataArray[idx++] = (byte)(type & 0xFF);
            dataArray[idx++] = (byte)((type >> 8) & 0xFF);

            int strIdx = addStringToList(attr.Name);
            dataArray[idx++] = (byte)(strIdx & 0xFF);
            dataArray[idx++] = (byte)((strIdx >> 8) & 0xFF);

            strIdx = addStringToList(attr.Description);
            dataArray[idx++] = (byte)(strIdx & 0xFF);
            dataArray[idx++] = (byte)((strIdx >> 8) & 0xFF);

            int mandatory = attr.Mandatory ? 1 : 0;
            dataArray[idx++] = (byte)(mandatory & 0xFF);
            dataArray[idx++] = (byte)((mandatory >> 8) & 0xFF);

            dataArray[idx++] = (byte)(attr.Size & 0xFF);
            dataArray[idx++] = (byte)((attr.Size >> 8) & 0xFF);

            int sizeAttrib = idx - lengthIdx;
            dataArray[lengthIdx++] = (byte)(sizeAttrib & 0xFF);
            dataArray[lengthIdx++] = (byte)((sizeAttrib >> 8) & 0xFF);
        }

        /// <summary>
        /// Writes a legacy list attribute record: the same five 16-bit fields as a string record,
        /// then the item count and one pool index per item. Item strings go through
        /// addStringToList, so a repeated item reuses one pool entry. Example: three items give a
        /// length of 12 + 6 = 18.
        /// </summary>
        void packListAttribute(ref int idx, ListAttribute attr)
        {
            int lengthIdx = idx;
            dataArray[idx++] = 0;
            dataArray[idx++] = 0;

            // elements of length header
            int type = (int)attr.Type;
            dataArray[idx++] = (byte)(type & 0xFF);
            dataArray[idx++] = (byte)((type >> 8) & 0xFF);

            int strIdx = addStringToList(attr.Name);
            dataArray[idx++] = (byte)(strIdx & 0xFF);
            dataArray[idx++] = (byte)((strIdx >> 8) & 0xFF);

            strIdx = addStringToList(attr.Description);
            dataArray[idx++] = (byte)(strIdx & 0xFF);
            dataArray[idx++] = (byte)((strIdx >> 8) & 0xFF);

            int mandatory = attr.Mandatory ? 1 : 0;
            dataArray[idx++] = (byte)(mandatory & 0xFF);
            dataArray[idx++] = (byte)((mandatory >> 8) & 0xFF);

            int numItems = attr.AttributeItems.Count;
            dataArray[idx++] = (byte)(numItems & 0xFF);
            dataArray[idx++] = (byte)((numItems >> 8) & 0xFF);

            for (int i = 0; i < numItems; i++)
            {
                strIdx = addStringToList(attr.AttributeItems[i]);
                dataArray[idx++] = (byte)(strIdx & 0xFF);
                dataArray[idx++] = (byte)((strIdx >> 8) & 0xFF);
            }

            int sizeAttrib = idx - lengthIdx;
            dataArray[lengthIdx++] = (byte)(sizeAttrib & 0xFF);
            dataArray[lengthIdx++] = (byte)((sizeAttrib >> 8) & 0xFF);
        }

        // read the null-terminated string starting at the byte offset
        private string unpackStringAtOffset(byte[] bytes, int offset)
        {
            // Decodes the UTF-8 bytes from offset up to the next zero byte and returns null when
            // no zero follows; an offset beyond the array length throws from Array.IndexOf.
            string rtn = null;
            int strEnd = System.Array.IndexOf<byte>(bytes, 0, offset);
            if (strEnd >= offset)
            {
                rtn = System.Text.Encoding.UTF8.GetString(bytes, offset, strEnd - offset);
            }

            return rtn;
        }

        // network (locator) code
        public override void PackData(bool asPBformat = false)
        {
            // Fills dataArray from featureDefinitions: as a protobuf config when asPBformat is
            // set, otherwise in the legacy layout that UnpackData reads. It does nothing until the
            // definitions are valid.
            if (!validXmlData)
                return;

            int saveSize;
            ushort strIdx;

            UInt16 numberOfFeatures = (ushort)featureDefinitions.Count;
            // Returns before ClearData, so with no features the previous buffer contents stay in
            // place.
            if (numberOfFeatures == 0) return;  // can't load default features

            // created, size, numFeatures
            strings = new List<string>();
            ClearData();

            if (asPBformat)
            {
                var cfg = ToPB();
                cfg.Identifier = ProtobufSerializer.UpdateConfigHeader();
                // The serialized config is copied in from byte 0; a result longer than dataArray
                // makes CopyTo throw ArgumentException.
                ProtobufSerializer.ProtoConfigSerialize<Vloc3FeatureLoggingCfg>(cfg).CopyTo(dataArray, 0);
                return;
            }

            dataArray[0] = 254;  // tag 0xFEFF
            dataArray[1] = 255;

            // Feature records start at byte 12, after the count written next; bytes 2..9 are
            // filled in once the sizes are known.
            int featureArrayIndex = 10;
            dataArray[featureArrayIndex++] = (byte)(numberOfFeatures & 0xFF);
            dataArray[featureArrayIndex++] = (byte)((numberOfFeatures >> 8) & 0xFF);

            // loop through the features
            for (int i = 0; i < numberOfFeatures; i++)
            {
                FeatureDefinition feature = featureDefinitions[i];
                // Per-feature length placeholder, patched after the attributes and counted from
                // its own first byte. Example: one string attribute and one three-item list give 8
                // + 12 + 18 = 38.
                int lengthIdx = featureArrayIndex;
                dataArray[featureArrayIndex++] = 0;
                dataArray[featureArrayIndex++] = 0;

                // name and code
                strIdx = (ushort)addStringToList(feature.Name);
                dataArray[featureArrayIndex++] = (byte)(strIdx & 0xFF);
                dataArray[featureArrayIndex++] = (byte)((strIdx >> 8) & 0xFF);
                strIdx = (ushort)addStringToList(feature.Code);
                dataArray[featureArrayIndex++] = (byte)(strIdx & 0xFF);
                dataArray[featureArrayIndex++] = (byte)((strIdx >> 8) & 0xFF);

                // This count covers both kinds; the three loops below together write exactly that
                // many records.
                int lengthA = feature.ListAttributes.Count + feature.StringAttributes.Count;
                dataArray[featureArrayIndex++] = (byte)(lengthA & 0xFF);
                dataArray[featureArrayIndex++] = (byte)((lengthA >> 8) & 0xFF);

                // place the required fields first
                for (int k = 0; k < feature.StringAttributes.Count; k++)
                {
                    StringAttribute attr = feature.StringAttributes[k];
                    if (attr.Mandatory)
                    {
                        packStringAttribute(ref featureArrayIndex, attr);
                    }
                }

                // List attributes are written in stored order regardless of their mandatory flag,
                // between the two string attribute groups.
                for (int k = 0; k < feature.ListAttributes.Count; k++)
                {
                    ListAttribute attr = feature.ListAttributes[k];
                    packListAttribute(ref featureArrayIndex, attr);
                }

                // non-required fields
                for (int k = 0; k < feature.StringAttributes.Count; k++)
                {
                    StringAttribute attr = feature.StringAttributes[k];
                    if (!attr.Mandatory)
                    {
                        packStringAttribute(ref featureArrayIndex, attr);
                    }
                }

                // packagedfeature length
                saveSize = featureArrayIndex - lengthIdx;
                dataArray[lengthIdx++] = (byte)(saveSize & 0xFF);
                dataArray[lengthIdx++] = (byte)((saveSize >> 8) & 0xFF);
            }

            // Packed value, prepend with size
            int ptr = 6;
            // Bytes 6..9 get the pool's start offset, which is where the feature records ended.
            dataArray[ptr++] = (byte)(featureArrayIndex & 0xFF);
            dataArray[ptr++] = (byte)((featureArrayIndex >> 8) & 0xFF);
            dataArray[ptr++] = (byte)((featureArrayIndex >> 16) & 0xFF);
            dataArray[ptr++] = (byte)((featureArrayIndex >> 24) & 0xFF);

            // pack the strings with null terminiations
            for (int i = 0; i < strings.Count; i++)
            {
                byte[] str = Encoding.UTF8.GetBytes(strings[i]);
                System.Array.Copy(str, 0, dataArray, featureArrayIndex, str.Length);
                featureArrayIndex += str.Length;
                dataArray[featureArrayIndex++] = 0;
            }
            // An extra zero after the last terminator marks the end of the pool, and UnpackData
            // stops on it one byte before the total size. Example: a pool at 40 holding "A" and
            // "BC" fills bytes 40..45, and the total becomes 46.
            dataArray[featureArrayIndex++] = 0;

            // size of packet
            ptr = 2;
            // The total size includes that closing zero, so totalSizeUsed reads back as 46 in the
            // example above.
            dataArray[ptr++] = (byte)(featureArrayIndex & 0xFF);
            dataArray[ptr++] = (byte)((featureArrayIndex >> 8) & 0xFF);
            dataArray[ptr++] = (byte)((featureArrayIndex >> 16) & 0xFF);
            dataArray[ptr++] = (byte)((featureArrayIndex >> 24) & 0xFF);
        }

        /// <summary>
        /// Builds a list attribute from a protobuf record whose strings are byte offsets into the
        /// pool. Items are read one after another from FirstItemCharIndex, stepping by each item's
        /// UTF-8 length plus its terminator; this works because makePBlistAttribute stores each
        /// attribute's items contiguously.
        /// </summary>
        ListAttribute unpackPBListAttribute(byte[] bytes, Attribute attr)
        {
            ListAttribute rtn = new ListAttribute();

            rtn.Type = ATTRIBUTE_TYPE.ATTRIBUTE_LIST;
            rtn.Mandatory = attr.Mandatory;
            rtn.Name = unpackStringAtOffset(bytes, (int)attr.NameCharIndex);
            rtn.Description = unpackStringAtOffset(bytes, (int)attr.DescriptionCharIndex);

            rtn.AttributeItems = new List<string>();

            int len = (int)attr.NumberListItems;
            int strIdx = (int)attr.FirstItemCharIndex;

            for (int i = 0; i < len; i++)
            {
                string nStr = unpackStringAtOffset(bytes, strIdx);
                rtn.AttributeItems.Add(nStr);

                // Example: items "Good" and "Poor" starting at offset 20 are read at 20 and 25.
                strIdx += Encoding.UTF8.GetBytes(nStr).Length + 1;
            }

            return rtn;
        }

        /// <summary>
        /// Restores the kind, flag, name and description; no Size is read because
        /// makePBstringAttribute writes none.
        /// </summary>
        StringAttribute unpackPBStringAttribute(byte[] bytes, Attribute attr)
        {
            StringAttribute rtn = new StringAttribute();

            rtn.Type = ATTRIBUTE_TYPE.ATTRIBUTE_STRING;
            rtn.Mandatory = attr.Mandatory;

            rtn.Name = unpackStringAtOffset(bytes, (int)attr.NameCharIndex);
            rtn.Description = unpackStringAtOffset(bytes, (int)attr.DescriptionCharIndex);

            return rtn;
        }

        /// <summary>
        /// Rebuilds definitions from a protobuf feature-logging config, makes them current and
        /// refreshes the summary and tree. A null config gives an empty list and leaves the page
        /// cleared with validXmlData false. Each feature lists its attributes as a slice of the
        /// shared Attributes list, and all names are byte offsets into the Strings pool.
        /// </summary>
        public List<FeatureDefinition> FromPB(Vloc3FeatureLoggingCfg pb)
        {
            List<FeatureDefinition> myDefs = new List<FeatureDefinition>();

            ClearAllItems();
            if (pb != null)
            {
                strings = new List<string>();
                byte[] bytes = pb.FeatureLogging.Strings;

                int nbytes = pb.FeatureLogging.Strings.Length;
                int idx = 0;

                // Splits the pool at each zero byte into the strings list; an empty pool leaves
                // the loop at once. Feature and attribute names below are read from the bytes by
                // offset, not from this list.
                do
                {
                    // Find 0 each time
                    int strEnd = System.Array.IndexOf<byte>(bytes, 0, idx);
                    if (strEnd >= idx)
                    {
                        var str = System.Text.Encoding.UTF8.GetString(bytes, idx, strEnd - idx);
                        strings.Add(str);
                    }

                    idx = strEnd + 1;
                } while (idx < nbytes);

                string featureName = null, featureCode = null;

                foreach (Feature fea in pb.FeatureLogging.Features)
                {
                    featureName = unpackStringAtOffset(bytes, (int)fea.NameCharIndex);
                    featureCode = unpackStringAtOffset(bytes, (int)fea.CodeCharIndex);

                    List<ListAttribute> listAttributes = new List<ListAttribute>();
                    List<StringAttribute> stringAttributes = new List<StringAttribute>();

                    uint numAttributes = fea.NumberAttributes;
                    for (int i = 0; i < (long)numAttributes; i++)
                    {
                        // A feature's attributes occupy Attributes[FirstAttributeIndex] through
                        // Attributes[FirstAttributeIndex + NumberAttributes - 1].
                        int attrIdx = (int)fea.FirstAttributeIndex + i;
                        // Only AttributeList is a list; every other protobuf type, text included,
                        // is read as a string attribute.
                        ATTRIBUTE_TYPE t = (pb.FeatureLogging.Attributes[attrIdx].Type == AttributeType.AttributeList) ? ATTRIBUTE_TYPE.ATTRIBUTE_LIST : ATTRIBUTE_TYPE.ATTRIBUTE_STRING;

                        switch (t)
                        {
                            case ATTRIBUTE_TYPE.ATTRIBUTE_LIST:
                                ListAttribute listAttribute = unpackPBListAttribute(bytes, pb.FeatureLogging.Attributes[attrIdx]);
                                listAttributes.Add(listAttribute);
                                break;
                            case ATTRIBUTE_TYPE.ATTRIBUTE_STRING:
                                StringAttribute stringAttribute = unpackPBStringAttribute(bytes, pb.FeatureLogging.Attributes[attrIdx]);
                                stringAttributes.Add(stringAttribute);
                                break;
                        }
                    }

                    myDefs.Add(new FeatureDefinition(featureName, featureCode, listAttributes, stringAttributes));
                }
                featureDefinitions = myDefs;
                validXmlData = true;
                showSummary();
                LoadTreeView();
            }
            return myDefs;
        }

        /// <summary>
        /// Converts a list attribute to a protobuf record, adding its strings to the pool and
        /// storing their byte offsets. The record type follows attrib.Type, so a list attribute
        /// whose Type is not ATTRIBUTE_LIST is stored as text.
        /// </summary>
        Attribute makePBlistAttribute(ListAttribute attrib)
        {
            int index;
            Attribute rtn = new Attribute();

            rtn.Type = (attrib.Type == ATTRIBUTE_TYPE.ATTRIBUTE_LIST) ? AttributeType.AttributeList : AttributeType.AttributeText;

            index = addStringToList(attrib.Name);
            rtn.NameCharIndex = (uint)getCharIndex(index);
            index = addStringToList(attrib.Description);
            rtn.DescriptionCharIndex = (uint)getCharIndex(index);

            rtn.Mandatory = attrib.Mandatory;

            var len = attrib.AttributeItems.Count;
            rtn.NumberListItems = (uint)len;

            for (int i = 0; i < len; i++)
            {
                // Items are always appended, even when the text is already pooled, so they sit
                // back to back and only the first offset needs storing; names and descriptions are
                // shared instead. With no items, FirstItemCharIndex keeps its default.
                index = addStringToList(attrib.AttributeItems[i], true);
                if (i == 0)
                    rtn.FirstItemCharIndex = (uint)getCharIndex(index);
            }
            return rtn;
        }

        /// <summary>
        /// Converts a string attribute to a text record holding pooled name and description offsets
        /// and the mandatory flag; Size is not stored.
        /// </summary>
        Attribute makePBstringAttribute(StringAttribute attrib)
        {
            int index;
            Attribute rtn = new Attribute();

            rtn.Type = AttributeType.AttributeText;

            index = addStringToList(attrib.Name);
            rtn.NameCharIndex = (uint)getCharIndex(index);
            index = addStringToList(attrib.Description);
            rtn.DescriptionCharIndex = (uint)getCharIndex(index);

            rtn.Mandatory = attrib.Mandatory;

            return rtn;
        }

        /// <summary>
        /// Builds the protobuf form of the current definitions, or returns null when no valid data
        /// is loaded. Each feature points to a contiguous run of the flat Attributes list, in the
        /// same three-group order as PackData. All text goes into one UTF-8 pool of zero-terminated
        /// strings referenced by byte offset.
        /// </summary>
        public Vloc3FeatureLoggingCfg ToPB()
        {
            int index;
            uint attribIndx = 0;

            if (!validXmlData)
                return null;

            Vloc3FeatureLoggingCfg cfg = new Vloc3FeatureLoggingCfg() { FeatureLogging = new Vloc3FeatureLogging() };

            cfg.FeatureLogging.Features.Clear();
            cfg.FeatureLogging.Attributes.Clear();
            cfg.FeatureLogging.Strings = null;

            strings = new List<string>();
            
            foreach (FeatureDefinition fea in featureDefinitions)
            {
                Feature feature = new Feature();

                index = addStringToList(fea.Name);
                feature.NameCharIndex = (uint)getCharIndex(index);
                index = addStringToList(fea.Code);
                feature.CodeCharIndex = (uint)getCharIndex(index);

                int numAttrib = fea.ListAttributes.Count + fea.StringAttributes.Count;

                feature.NumberAttributes = (uint)numAttrib;
                // A running total of attributes gives each feature its slice: features with 3 and
                // 2 attributes get FirstAttributeIndex 0 and 3.
                feature.FirstAttributeIndex = attribIndx;
                attribIndx += (uint)numAttrib;

                cfg.FeatureLogging.Features.Add(feature);

                for (int j = 0; j < fea.StringAttributes.Count; j++)
                {
                    if (fea.StringAttributes[j].Mandatory)
                    {
                        StringAttribute attrib = fea.StringAttributes[j];
                        cfg.FeatureLogging.Attributes.Add(makePBstringAttribute(attrib));
                    }
                }

                for (int j = 0; j < fea.ListAttributes.Count; j++)
                {
                    var attrib = fea.ListAttributes[j];
                    cfg.FeatureLogging.Attributes.Add(makePBlistAttribute(attrib));
                }

                // non-required fields
                for (int j = 0; j < fea.StringAttributes.Count; j++)
                {
                    if (!fea.StringAttributes[j].Mandatory)
                    {
                        StringAttribute attrib = fea.StringAttributes[j];
                        cfg.FeatureLogging.Attributes.Add(makePBstringAttribute(attrib));
                    }
                }
            }

            // Pack strings
            byte[] trailer = strings.Count > 0 ? System.Text.Encoding.UTF8.GetBytes(strings[strings.Count - 1] + "\0") : new byte[0];  // Get size of last string
            // The pool size is the last string's offset plus its bytes and terminator. Example:
            // ["Pole", "Ø"] gives 5 + 3 = 8 bytes; an empty pool gives 0, since getCharIndex(-1)
            // returns 0.
            byte[] array = new byte[getCharIndex(strings.Count - 1) + trailer.Length];

            int idxBytes = 0;
            for (int i = 0; i < strings.Count; i++)
            {
                byte[] a = System.Text.Encoding.UTF8.GetBytes(strings[i] + "\0");
                System.Array.Copy(a, 0, array, idxBytes, a.Length);
                idxBytes += a.Length;
            }
            cfg.FeatureLogging.Strings = array;
            return cfg;
        }

        /// <summary>
        /// Loads definitions and lock status from the combined protobuf message; FromPB already
        /// makes the list current.
        /// </summary>
        public void SetPB(Mloc3FeatureLogging cfg)
        {
            featureDefinitions = FromPB(cfg.FeatureLoggingConfig);
            SetLockStatus(cfg.Lockout);
        }

        /// <summary>
        /// Packs definitions and lock status together; FeatureLoggingConfig is null while no valid
        /// data is loaded, because ToPB returns null then.
        /// </summary>
        public Mloc3FeatureLogging GetPB()
        {
            var cfg = new Mloc3FeatureLogging()
            {
                FeatureLoggingConfig = ToPB(),
                Lockout = GetLockStatus()
            };

            return cfg;
        }

        /// <summary>
        /// Resets the page to empty and marks the configuration file changed, unlike ClearAllItems,
        /// which neither clears dataArray nor touches the dirty flag.
        /// </summary>
        public override void ClearPage()
        {
            tb.Text = "";
            ClearData();

            featureDefinitions = new List<FeatureDefinition>();
            TreeView1.Items.Clear();
            validXmlData = false;
            AppManager.FileDirty = true;
        }
    }
}
