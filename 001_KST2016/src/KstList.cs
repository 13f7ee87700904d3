/*
 * Maps an XML list of classification changes onto objects for XmlSerializer: a root element
 * holding repeated kst elements, each read into a KstListKst whose values come from XML attributes
 * of the same names. Nothing here checks or converts values beyond what the serializer does for
 * each property type.
 */
namespace KST2016
{
    /// <summary>
    /// XmlRoot names no element, so the root element name is the class name, KstList, and it is
    /// expected in no namespace.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class KstList {
        
        private KstListKst[] kstField;
        
        /// <summary>
        /// Each kst child element becomes one entry of this array, in document order.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("kst")]
        public KstListKst[] kst {
            get {
                return this.kstField;
            }
            set {
                this.kstField = value;
            }
        }
    }

    /// <summary>
    /// Each property maps to an attribute of its kst element with exactly the property name,
    /// underscores included, such as symbkst_2016; an absent attribute leaves null for a string and
    /// 0 for a number.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class KstListKst {
        
        /// <summary>
        /// The id and both rates are float, so their attribute text must parse as an XML float
        /// value; a float keeps only about seven significant digits.
        /// </summary>
        private float idkstField;

        private string symbkstField;

        private string nazwaField;

        private float stopaField;

        private string powiazanie_kst91Field;

        /// <summary>
        /// These text attributes are kept exactly as written in the XML, with no trimming or case
        /// folding, so any later comparison on them sees spaces and case as they are in the file.
        /// </summary>
        private string typ_zmianyField;

        private string zmiana_znaczeniaField;

        private string symbkst_2016Field;

        private string nazwa_2016Field;

        private float stopa_2016Field;

        private string powiazanie_kst_2010Field;

        private string automatField;

        private string uwagiField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float idkst {
            get {
                return this.idkstField;
            }
            set {
                this.idkstField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string symbkst {
            get {
                return this.symbkstField;
            }
            set {
                this.symbkstField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string nazwa {
            get {
                return this.nazwaField;
            }
            set {
                this.nazwaField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float stopa {
            get {
                return this.stopaField;
            }
            set {
                this.stopaField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string powiazanie_kst91 {
            get {
                return this.powiazanie_kst91Field;
            }
            set {
                this.powiazanie_kst91Field = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string typ_zmiany {
            get {
                return this.typ_zmianyField;
            }
            set {
                this.typ_zmianyField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string zmiana_znaczenia {
            get {
                return this.zmiana_znaczeniaField;
            }
            set {
                this.zmiana_znaczeniaField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string symbkst_2016 {
            get {
                return this.symbkst_2016Field;
            }
            set {
                this.symbkst_2016Field = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string nazwa_2016 {
            get {
                return this.nazwa_2016Field;
            }
            set {
                this.nazwa_2016Field = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float stopa_2016 {
            get {
                return this.stopa_2016Field;
            }
            set {
                this.stopa_2016Field = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string powiazanie_kst_2010 {
            get {
                return this.powiazanie_kst_2010Field;
            }
            set {
                this.powiazanie_kst_2010Field = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string automat {
            get {
                return this.automatField;
            }
            set {
                this.automatField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string uwagi {
            get {
                return this.uwagiField;
            }
            set {
                this.uwagiField = value;
            }
        }
    }

}
