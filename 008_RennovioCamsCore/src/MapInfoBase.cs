/*
 * Keeps four corner coordinates of a map, four per-pixel difference factors (LatDiffPXP,
 * LatDiffPYP, LongDiffPXP, LongDiffPYP), a scale and a three-point calibration flag, and converts
 * them to and from a single XML element. LoadFromXml fills the fields from the root element's
 * attributes. It derives DiagonalDistance from the top-left and bottom-right corners, and rebuilds
 * Polygon only when all four corners are known. GetXmlInfo writes the same attribute names with
 * the same DatabaseCulture number format, so LoadFromXml can read its output back. The properties
 * expose the fields directly with no validation.
 */
namespace Rennovio.Cams.Core
{
    using System;
    using System.Collections.Generic;
    using System.Xml;

    public class MapInfoBase
    {
        #region Variables

        /// <summary>
        /// The corners start as Coordinate.Empty. TopRight and BottomLeft may stay empty after
        /// loading, because LoadFromXml treats them as optional.
        /// </summary>
        private Coordinate tl;
        private Coordinate tr;
        private Coordinate bl;
        private Coordinate br;
        private double latDiffPXP;
        private double latDiffPYP;
        private double longDiffPXP;
        private double longDiffPYP;
        private double scale;
        private bool threePointsCalibration;

        #endregion

        public Coordinate TopLeft
        {
            get { return tl; }
            set { tl = value; }
        }

        public Coordinate TopRight
        {
            get { return tr; }
            set { tr = value; }
        }

        public Coordinate BottomLeft
        {
            get { return bl; }
            set { bl = value; }
        }

        public Coordinate BottomRight
        {
            get { return br; }
            set { br = value; }
        }

        /// <summary>
        /// Closed ring of five points in the order TopLeft, TopRight, BottomRight, BottomLeft,
        /// TopLeft. It stays empty until a load finds all four corners non-empty, and a load that
        /// does not find them leaves it unchanged.
        /// </summary>
        public List<Coordinate> Polygon { get; private set; }

        /// <summary>
        /// Distance between TopLeft and BottomRight. Only LoadFromXml sets it, so it stays 0 on a
        /// new instance.
        /// </summary>
        public double DiagonalDistance { get; private set; }

        public double LatDiffPXP
        {
            get { return latDiffPXP; }
            set { latDiffPXP = value; }
        }

        public double LatDiffPYP
        {
            get { return latDiffPYP; }
            set { latDiffPYP = value; }
        }

        public double LongDiffPXP
        {
            get { return longDiffPXP; }
            set { longDiffPXP = value; }
        }

        public double LongDiffPYP
        {
            get { return longDiffPYP; }
            set { longDiffPYP = value; }
        }

        public double Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        public bool ThreePointsCalibration
        {
            get { return threePointsCalibration; }
            set { threePointsCalibration = value; }
        }

        #region Constructors

        public MapInfoBase()
        {
            Polygon = new List<Coordinate>();
            tl = Coordinate.Empty;
            tr = Coordinate.Empty;
            bl = Coordinate.Empty;
            br = Coordinate.Empty;

            latDiffPXP = 0.0d;
            latDiffPYP = 0.0d;
            longDiffPXP = 0.0d;
            longDiffPYP = 0.0d;
            scale = 1.0d;
            // LoadFromXml falls back to this same default when the ThreePointsCalibration
            // attribute is absent or unparsable.
            ThreePointsCalibration = true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns false if the text is not well-formed XML, or if any required attribute
        /// (LatDiffPXP, LatDiffPYP, LongDiffPXP, LongDiffPYP, Scale, TopLeft, BottomRight) is
        /// missing or fails to parse. Fields assigned before the failure keep their new values, so
        /// a false result can leave the object partly updated.
        /// </summary>
        public bool LoadFromXml(string xmlInfo)
        {
            try
            {
                XmlDocument MapInfo = new XmlDocument();
                // With no resolver, external resources referenced by the document are not fetched
                // while loading.
                MapInfo.XmlResolver = null;
                MapInfo.LoadXml(xmlInfo);

                // The attribute indexer yields null for a missing attribute, so .Value throws and
                // the outer catch turns that into a false result.
                string data = MapInfo.DocumentElement.Attributes["LatDiffPXP"].Value;
                latDiffPXP = Convert.ToDouble(data, DatabaseCulture.Culture.NumberFormat);

                data = MapInfo.DocumentElement.Attributes["LatDiffPYP"].Value;
                latDiffPYP = Convert.ToDouble(data, DatabaseCulture.Culture.NumberFormat);

                data = MapInfo.DocumentElement.Attributes["LongDiffPXP"].Value;
                longDiffPXP = Convert.ToDouble(data, DatabaseCulture.Culture.NumberFormat);

                data = MapInfo.DocumentElement.Attributes["LongDiffPYP"].Value;
                longDiffPYP = Convert.ToDouble(data, DatabaseCulture.Culture.NumberFormat);

                data = MapInfo.DocumentElement.Attributes["Scale"].Value;
                // The Scale attribute must still be present and numeric, even though the parsed
                // value is replaced on the next line.
                scale = Convert.ToDouble(data, DatabaseCulture.Culture.NumberFormat);
                // Задано значение 1
                scale = 1.0d;

                // The inner try makes this flag optional: a missing attribute, or text other than
                // "True"/"False" (case-insensitive), falls back to true instead of failing the
                // load.
                try
                {
                    data = MapInfo.DocumentElement.Attributes["ThreePointsCalibration"].Value;
                    ThreePointsCalibration = Convert.ToBoolean(data);
                }
                catch
                {
                    ThreePointsCalibration = true;
                }

                data = MapInfo.DocumentElement.Attributes["TopLeft"].Value;
                Coordinate.FromString(out tl, data);

                data = MapInfo.DocumentElement.Attributes["BottomRight"].Value;
                Coordinate.FromString(out br, data);

                // Both corners used here are required, so this distance is available even when
                // TopRight and BottomLeft are absent.
                DiagonalDistance = (tl - br).Distance;

                // Both optional corners share one try with an empty catch. If TopRight is missing,
                // BottomLeft is not read either, and any corner not read keeps its earlier value
                // instead of being reset to empty.
                try
                {
                    data = MapInfo.DocumentElement.Attributes["TopRight"].Value;
                    Coordinate.FromString(out tr, data);

                    data = MapInfo.DocumentElement.Attributes["BottomLeft"].Value;
                    Coordinate.FromString(out bl, data);
                }
                catch
                {
                }

                // With an incomplete set of corners, any ring built by an earlier load remains in
                // Polygon.
                if (!tl.IsEmpty && !tr.IsEmpty && !bl.IsEmpty && !br.IsEmpty)
                {
                    CreatePolygon();
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;

        }

        private void CreatePolygon()
        {
            // Clearing first keeps the ring at exactly five points when a later load rebuilds it.
            Polygon.Clear();
            Polygon.Add(tl);
            Polygon.Add(tr);
            Polygon.Add(br);
            Polygon.Add(bl);
            Polygon.Add(tl);
        }

        /// <summary>
        /// Serialises the current state as a standalone MapInfo element string, or returns an empty
        /// string if building it throws.
        /// </summary>
        public string GetXmlInfo()
        {
            try
            {
                XmlDocument MapInfo = new XmlDocument();
                XmlElement MapInfoElement = MapInfo.CreateElement("MapInfo");
                // The document has no root element yet, so the reference node is null and the new
                // element is appended as the root.
                MapInfo.InsertBefore(MapInfoElement, MapInfo.DocumentElement);


                // TopLeft and BottomRight are always written, matching what LoadFromXml requires.
                // The two optional corners are written only when not empty.
                XmlAttribute TopLeftAttr = MapInfo.CreateAttribute("TopLeft");
                TopLeftAttr.Value = tl.ToString();
                MapInfoElement.SetAttributeNode(TopLeftAttr);

                if (!tr.IsEmpty)
                {
                    XmlAttribute TopRightAttr = MapInfo.CreateAttribute("TopRight");
                    TopRightAttr.Value = tr.ToString();
                    MapInfoElement.SetAttributeNode(TopRightAttr);
                }

                if (!bl.IsEmpty)
                {
                    XmlAttribute BottomLeftAttr = MapInfo.CreateAttribute("BottomLeft");
                    BottomLeftAttr.Value = bl.ToString();
                    MapInfoElement.SetAttributeNode(BottomLeftAttr);
                }

                XmlAttribute BottomRightAttr = MapInfo.CreateAttribute("BottomRight");
                BottomRightAttr.Value = br.ToString();
                MapInfoElement.SetAttributeNode(BottomRightAttr);


                XmlAttribute LatDiffPXPAttr = MapInfo.CreateAttribute("LatDiffPXP");
                // Uses the same DatabaseCulture number format that LoadFromXml parses with, so the
                // value round-trips whatever the current thread culture is.
                LatDiffPXPAttr.Value = latDiffPXP.ToString(DatabaseCulture.Culture.NumberFormat);
                MapInfoElement.SetAttributeNode(LatDiffPXPAttr);

                XmlAttribute LatDiffPYPAttr = MapInfo.CreateAttribute("LatDiffPYP");
                LatDiffPYPAttr.Value = latDiffPYP.ToString(DatabaseCulture.Culture.NumberFormat);
                MapInfoElement.SetAttributeNode(LatDiffPYPAttr);

                XmlAttribute LongDiffPXPAttr = MapInfo.CreateAttribute("LongDiffPXP");
                LongDiffPXPAttr.Value = longDiffPXP.ToString(DatabaseCulture.Culture.NumberFormat);
                MapInfoElement.SetAttributeNode(LongDiffPXPAttr);

                XmlAttribute LongDiffPYPAttr = MapInfo.CreateAttribute("LongDiffPYP");
                LongDiffPYPAttr.Value = longDiffPYP.ToString(DatabaseCulture.Culture.NumberFormat);
                MapInfoElement.SetAttributeNode(LongDiffPYPAttr);

                XmlAttribute ScaleAttr = MapInfo.CreateAttribute("Scale");
                // Unless Scale was set after loading, this writes 1, because LoadFromXml replaces
                // the parsed value.
                ScaleAttr.Value = scale.ToString(DatabaseCulture.Culture.NumberFormat);
                MapInfoElement.SetAttributeNode(ScaleAttr);

                XmlAttribute TPCAttr = MapInfo.CreateAttribute("ThreePointsCalibration");
                // Convert.ToString on a bool gives "True" or "False", which Convert.ToBoolean
                // accepts when loading.
                TPCAttr.Value = Convert.ToString(ThreePointsCalibration);
                MapInfoElement.SetAttributeNode(TPCAttr);

                // Only the element's markup is returned, with no XML declaration.
                return MapInfoElement.OuterXml;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        #endregion
    }
}
