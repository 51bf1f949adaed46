using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace dorriFen
{
    /// <summary>
    /// One feature the locator can log: its name, its code and its attributes. FeatureLogTab reads
    /// these from Trimble XML, text, Excel or VXJ files and from the locator's feature-log page, and
    /// packs them back into the page.
    /// </summary>
    public class FeatureDefinition
    {
        public string Name { get; set; }
        public string Code { get; set; }
        public List<ListAttribute> ListAttributes { get; set; } = new List<ListAttribute>();
        public List<StringAttribute> StringAttributes { get; set; } = new List<StringAttribute>();

        /// <summary>For the JSON reader and for rows added in the FeatureEditor.</summary>
        public FeatureDefinition()
        {
        }

        public FeatureDefinition(string name, string code, List<ListAttribute> listAttributes, List<StringAttribute> stringAttributes)
        {
            Name = name;
            Code = code;
            ListAttributes = listAttributes;
            StringAttributes = stringAttributes;
        }
    }

    /// <summary>What the list and string attributes of a feature share.</summary>
    public abstract class FeatureAttribute
    {
        public ATTRIBUTE_TYPE Type { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool Mandatory { get; set; }

        protected FeatureAttribute(ATTRIBUTE_TYPE type, string name, string description, bool mandatory)
        {
            Type = type;
            Name = name;
            Description = description;
            Mandatory = mandatory;
        }
    }

    /// <summary>An attribute whose value is picked from AttributeItems.</summary>
    public class ListAttribute : FeatureAttribute
    {
        public List<string> AttributeItems { get; set; } = new List<string>();

        public ListAttribute() : base(ATTRIBUTE_TYPE.ATTRIBUTE_LIST, null, null, false)
        {
        }

        public ListAttribute(string name, string description, bool mandatory, List<string> attributeItems)
            : base(ATTRIBUTE_TYPE.ATTRIBUTE_LIST, name, description, mandatory)
        {
            AttributeItems = attributeItems;
        }
    }

    /// <summary>An attribute typed in as text of at most Size characters (a barcode, for one).</summary>
    public class StringAttribute : FeatureAttribute
    {
        public int Size { get; set; }

        public StringAttribute() : base(ATTRIBUTE_TYPE.ATTRIBUTE_STRING, null, null, false)
        {
        }

        public StringAttribute(string name, string description, bool mandatory, int size)
            : base(ATTRIBUTE_TYPE.ATTRIBUTE_STRING, name, description, mandatory)
        {
            Size = size;
        }
    }

    /// <summary>The content of a VXJ file: the definitions under "Feature Definitions".</summary>
    public class JsonFD
    {
        [JsonProperty("Feature Definitions")]
        public List<FeatureDefinition> featureDefinitions { get; set; }
    }

    /// <summary>A node of FeatureLogTab's tree view: a feature, an attribute or a list item.</summary>
    public class TreeMenuItem
    {
        public string Title { get; set; }
        public ObservableCollection<TreeMenuItem> Items { get; } = new ObservableCollection<TreeMenuItem>();
    }
}
