/*
 * Edits the icon scale, label font size and label position of a map layout. All edits go to a copy
 * of the layout passed in, kept in the public mapLayout field. The option lists are built once in
 * the constructor. IconSize and TextLocation convert between the layout's stored values and the
 * display strings in those lists, while TextSize passes the number straight through. Label
 * positions are matched by translated text, so both directions rely on TranslationManager
 * returning the same strings it gave when the list was built.
 */
using System;
using System.Collections.Generic;
using Unity;
using ConfigurationManager.Infrastructure.Localization;
using Microsoft.Win32;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.ViewModel;
using ConfigurationManager.Model;
using CommonMessageForms;
using System.Windows.Controls;
using System.Windows.Forms;
using CommonLib.Control;

namespace ConfigurationManager.ViewModel
{
    public class MapIconSettingViewModel : ObservableObject
    {
        #region Member Variable

        /// <summary>
        /// Holds the edited copy; the layout given to the constructor is not changed by this class.
        /// </summary>
        public MapLayout mapLayout;

        protected List<string> iconSizes;
        protected List<uint> textSizes;
        protected List<string> textLocations;

        #endregion // Member Variable

        #region Constructor

        public MapIconSettingViewModel(MapLayout map)
        {
            mapLayout = map.Copy();
            
            // Display labels in the order center, top, bottom, right, left, none. The TextLocation
            // getter returns one of these exact strings, so a selection can match an entry.
            textLocations = new List<string>();
            textLocations.Add(TranslationManager.Instance.Translate("IDS_CMS_CENTER") as string);
            textLocations.Add(TranslationManager.Instance.Translate("IDS_CMS_MOVE_TOP_SCROLL") as string);
            textLocations.Add(TranslationManager.Instance.Translate("IDS_CMS_MOVE_BOTTOM_SCROLL") as string);
            textLocations.Add(TranslationManager.Instance.Translate("IDS_CMS_RIGHT") as string);
            textLocations.Add(TranslationManager.Instance.Translate("IDS_CMS_LEFT") as string);
            textLocations.Add(TranslationManager.Instance.Translate("IDS_CMS_NONE") as string);



            // Nineteen scale choices as text: tenths from 0.1 to 0.9, then whole numbers from 1 to
            // 10. The IconSize setter parses the chosen text, so "0.3" stores 0.3f.
            iconSizes = new List<string>();
            iconSizes.Add("0.1");
            iconSizes.Add("0.2");
            iconSizes.Add("0.3");
            iconSizes.Add("0.4");
            iconSizes.Add("0.5");
            iconSizes.Add("0.6");
            iconSizes.Add("0.7");
            iconSizes.Add("0.8");
            iconSizes.Add("0.9");
            iconSizes.Add("1");
            iconSizes.Add("2");
            iconSizes.Add("3");
            iconSizes.Add("4");
            iconSizes.Add("5");
            iconSizes.Add("6");
            iconSizes.Add("7");
            iconSizes.Add("8");
            iconSizes.Add("9");
            iconSizes.Add("10");

            // Four font sizes, odd values from 13 to 19.
            textSizes = new List<uint>();
            textSizes.Add(13);
            textSizes.Add(15);
            textSizes.Add(17);
            textSizes.Add(19);
        }

        #endregion // Constructor

        #region Properties

        public List<string> IconSizes
        {
            get
            {
                return iconSizes;
            }
            set
            {
                iconSizes = value;
                this.RaisePropertyChanged("IconSizes");
            }
        }

        public string IconSize
        {
            get
            {
                // The displayed text must match an IconSizes entry for the combo box to show it
                // selected, e.g. 0.5f prints "0.5" and 1f prints "1", whatever the culture.
                return mapLayout.m_nIconSize.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            set
            {
                // The IconSizes entries use a dot whatever the culture; text that does not parse
                // throws.
                mapLayout.m_nIconSize = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                this.RaisePropertyChanged("IconSize");
            }
        }

        public List<uint> TextSizes
        {
            get
            {
                return textSizes;
            }
            set
            {
                textSizes = value;
                this.RaisePropertyChanged("TextSizes");
            }
        }

        public uint TextSize
        {
            get
            {
                return mapLayout.m_nFontSize;
            }
            set
            {
                // The value is stored as given, with no check that it appears in TextSizes.
                mapLayout.m_nFontSize = value;
                this.RaisePropertyChanged("TextSize");
            }
        }

        public List<string> TextLocations
        {
            get
            {
                return textLocations;
            }
            set
            {
                textLocations = value;
                this.RaisePropertyChanged("TextLocations");
            }
        }

        public string TextLocation
        {
            get
            {
                // Each of the five named positions maps to its label. Any other enum value shows
                // the None label, the same as e_TEXT_NONE.
                String value = null;
                if (mapLayout.m_TextLocation == MapLayout.TEXT_LOCATION.e_TEXT_LOCATION_CENTER)
                    value = TranslationManager.Instance.Translate("IDS_CMS_CENTER") as string;
                else if (mapLayout.m_TextLocation == MapLayout.TEXT_LOCATION.e_TEXT_LOCATION_TOP)
                    value = TranslationManager.Instance.Translate("IDS_CMS_MOVE_TOP_SCROLL") as string;
                else if (mapLayout.m_TextLocation == MapLayout.TEXT_LOCATION.e_TEXT_LOCATION_BOTTOM)
                    value = TranslationManager.Instance.Translate("IDS_CMS_MOVE_BOTTOM_SCROLL") as string;
                else if (mapLayout.m_TextLocation == MapLayout.TEXT_LOCATION.e_TEXT_LOCATION_RIGHT)
                    value = TranslationManager.Instance.Translate("IDS_CMS_RIGHT") as string;
                else if (mapLayout.m_TextLocation == MapLayout.TEXT_LOCATION.e_TEXT_LOCATION_LEFT)
                    value = TranslationManager.Instance.Translate("IDS_CMS_LEFT") as string;
                else if (mapLayout.m_TextLocation == MapLayout.TEXT_LOCATION.e_TEXT_NONE)
                    value = TranslationManager.Instance.Translate("IDS_CMS_NONE") as string;
                else
                    value = TranslationManager.Instance.Translate("IDS_CMS_NONE") as string;

                return value;
            }
            set
            {
                
                // Compares by string value against freshly translated labels. Text that matches
                // none of them, including null, falls back to e_TEXT_NONE; for example, choosing
                // the Right label stores e_TEXT_LOCATION_RIGHT.
                if (value == TranslationManager.Instance.Translate("IDS_CMS_CENTER") as string)
                    mapLayout.m_TextLocation = MapLayout.TEXT_LOCATION.e_TEXT_LOCATION_CENTER;
                else if (value == TranslationManager.Instance.Translate("IDS_CMS_MOVE_TOP_SCROLL") as string)
                    mapLayout.m_TextLocation = MapLayout.TEXT_LOCATION.e_TEXT_LOCATION_TOP;
                else if (value == TranslationManager.Instance.Translate("IDS_CMS_MOVE_BOTTOM_SCROLL") as string)
                    mapLayout.m_TextLocation = MapLayout.TEXT_LOCATION.e_TEXT_LOCATION_BOTTOM;
                else if (value == TranslationManager.Instance.Translate("IDS_CMS_RIGHT") as string)
                    mapLayout.m_TextLocation = MapLayout.TEXT_LOCATION.e_TEXT_LOCATION_RIGHT;
                else if (value == TranslationManager.Instance.Translate("IDS_CMS_LEFT") as string)
                    mapLayout.m_TextLocation = MapLayout.TEXT_LOCATION.e_TEXT_LOCATION_LEFT;
                else if (value == TranslationManager.Instance.Translate("IDS_CMS_NONE") as string)
                    mapLayout.m_TextLocation = MapLayout.TEXT_LOCATION.e_TEXT_NONE;
                else
                    mapLayout.m_TextLocation =  MapLayout.TEXT_LOCATION.e_TEXT_NONE;

                // Raised after every set, including a fallback to None.
                this.RaisePropertyChanged("TextLocation");
            }
        }

        #endregion // Properties
    }
}
