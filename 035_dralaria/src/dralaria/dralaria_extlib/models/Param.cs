namespace dralaria.dralaria_extlib.models
{
    /// <summary>
    /// A named group of parameters that may nest further groups.
    /// </summary>
    public class GroupParam
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public Param[] ValueProperties { get; set; }
        public GroupParam[] SubGroup { get; set; }
    }

    /// <summary>
    /// One setting read from JSON; the constraints decide which editor is shown.
    /// </summary>
    public class Param
    {

        /// <summary>
        /// Gets or sets the Id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the Description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the Type
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets the Value
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// Gets or sets the DefaultValue
        /// </summary>
        public object DefaultValue { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether Internal
        /// </summary>
        public bool Internal { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether Readonly
        /// </summary>
        public bool Readonly { get; set; }

        /// <summary>
        /// Gets or sets the ValuePropertiesGroup
        /// </summary>
        public Param[] ValuePropertiesGroup { get; set; }

        /// <summary>
        /// Gets or sets the RangeConstraint
        /// </summary>
        public RangeConstraint RangeConstraint { get; set; }

        /// <summary>
        /// Gets or sets the EnumConstraint
        /// </summary>
        public EnumerationConstraint EnumConstraint { get; set; }
    }

    /// <summary>
    /// Defines the <see cref="EnumerationConstraint" />
    /// </summary>
    public class EnumerationConstraint
    {

        /// <summary>
        /// Gets or sets the Items
        /// </summary>
        public EnumerationItem[] Items { get; set; }

        /// <summary>
        /// Gets or sets the Default
        /// </summary>
        public object Default { get; set; }
    }

    /// <summary>
    /// Defines the <see cref="EnumerationItem" />
    /// </summary>
    public class EnumerationItem
    {

        /// <summary>
        /// Gets or sets the Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the Value
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// The ToString
        /// </summary>
        /// <returns>The <see cref="string"/></returns>
        public override string ToString()
        {
            // The list control shows this caption, so a null Name shows as empty.
            return Name;
        }

    }

    /// <summary>
    /// Defines the <see cref="RangeConstraint" />
    /// </summary>
    public class RangeConstraint
    {

        /// <summary>
        /// Gets or sets the Min
        /// </summary>
        public int Min { get; set; }

        /// <summary>
        /// Gets or sets the Max
        /// </summary>
        public int Max { get; set; }

        /// <summary>
        /// Gets or sets the Default
        /// </summary>
        public int Default { get; set; }
    }
}
