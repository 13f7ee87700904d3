/*
 * Deserializes the template classification list from the SzablonWymiany resource string into a
 * KstList using XmlSerializer.
 */
using System;
using System.Xml.Serialization;
using System.IO;

using KST2016.Properties;

namespace KST2016
{
    class kstReader
    {
        public kstReader()
        {
        }

        public KstList ReadKSTFromXMLFile()
        {
            // This empty list is what callers receive if reading the resource or deserializing it
            // fails. The error is shown in a message box and not thrown.
            KstList objKstList = new KstList();

            try
            {
                XmlSerializer ser = new XmlSerializer(typeof(KstList));

                TextReader reader;
                reader = new StringReader(KST2016.Properties.Resources.SzablonWymiany);
                objKstList = (KstList)ser.Deserialize(reader);
                reader.Close();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Wystąpił problem z odczytaniem listy klasyfikacji" + ex.Message);
            }


            return objKstList;
        }
    }
}
