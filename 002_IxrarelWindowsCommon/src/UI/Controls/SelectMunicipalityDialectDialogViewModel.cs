/*
 * A view model for a dialog that picks a county and then one of its municipalities, with a dialect
 * attached to each municipality. The constructor reads two embedded plist resources into parsers.
 * Counties and Municipalities are then built from those parsers on each read. Setting
 * SelectedCounty raises change notifications and resets SelectedCombination to the first
 * municipality of that county.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Ixrarel.Windows.Common.LanguageProfiles.Dialect;

namespace Ixrarel.Windows.Common.UI.Controls
{
    public class SelectMunicipalityDialectDialogViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Parsed county and municipality data, or a parser built without text if the resource is
        /// absent.
        /// </summary>
        private PListSimpleParser _geoLocationsPlist;
        /// <summary>
        /// Parsed dialect configuration, used only to look up the dialect of each municipality.
        /// </summary>
        private PListSimpleParser _dialectsPlist;
        private string _selectedCounty;
        public SelectMunicipalityDialectDialogViewModel()
        {
            // Loading must come first, because Counties and Municipalities both index the parsers.
            LoadMunicipalitiesFromResources();
            // The county is set before Municipalities is read, since that list is filtered by it.
            _selectedCounty = Counties.FirstOrDefault();
            SelectedCombination = Municipalities.FirstOrDefault();
        }

        private void LoadMunicipalitiesFromResources()
        {
            var assemblyObj = Assembly.GetExecutingAssembly();

            var stream = assemblyObj.GetManifestResourceStream("Ixrarel.Windows.Common.LanguageProfiles.Dialects.LingGeoLocations.plist");
            if (stream != null)
            {
                var reader = new StreamReader(stream);
                _geoLocationsPlist = new PListSimpleParser(reader.ReadToEnd());
            }
            else
            {
                _geoLocationsPlist = new PListSimpleParser();
            }

            stream = assemblyObj.GetManifestResourceStream("Ixrarel.Windows.Common.LanguageProfiles.Dialects.SpellerDataExtended.nb_NO.config.plist");
            if (stream != null)
            {
                var reader = new StreamReader(stream);
                _dialectsPlist = new PListSimpleParser(reader.ReadToEnd());
            }
            else
            {
                _dialectsPlist = new PListSimpleParser();
            }
        }

        public String SelectedCounty
        {
            get
            {
                return _selectedCounty;
            }
            set
            {
                _selectedCounty = value;
                // The Municipalities notification is raised before the reset, so bound views
                // re-read the list for the new county.
                OnPropertyChanged(nameof(Municipalities));
                SelectedCombination = Municipalities.FirstOrDefault();
                // SelectedCombination is an auto-property that raises nothing itself, so the
                // notification is raised here.
                OnPropertyChanged(nameof(SelectedCombination));
            }
        }

        public ObservableCollection<string> Counties
        {
            get
            {
                // Each read builds a new collection, so no instance is shared between reads.
                var counties = new ObservableCollection<string>();
                foreach (var item in _geoLocationsPlist["LingGeoLocations"])
                {
                    counties.Add(item["County"].ToString());
                }
                return counties;
            }
        }
        
        public CountyMunicipalityDialect SelectedCombination
        {
            get;
            set;
        }

        public ObservableCollection<CountyMunicipalityDialect> Municipalities
        {
            get
            {
                var municipalities = new ObservableCollection<CountyMunicipalityDialect>();
                foreach (var item in _geoLocationsPlist["LingGeoLocations"])
                {
                    // With a null county no entry matches, the list is empty, and FirstOrDefault
                    // yields null.
                    if (item["County"].ToString().Equals(SelectedCounty))
                    {
                        foreach (var municipality in item["Municipals"])
                        {
                            municipalities.Add(CreateMunicipalityDialectItem(SelectedCounty, municipality.ToString()));
                        }
                        // Only the first entry whose county name matches is used.
                        break;
                    }
                }
                return municipalities;
            }
        }

        public CountyMunicipalityDialect CreateMunicipalityDialectItem(string county, string municipalityCombination)
        {
            var item = new CountyMunicipalityDialect(county, municipalityCombination);
            // The key is "Municipal_" plus the municipality number, so number 301 would look up
            // "Municipal_301".
            item.Dialect = _dialectsPlist["LingSpellGroupConfig"]["GeoLocalizationGroupMap"]["Municipal_" + item.MunicipalityNumber];
            return item;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the handler to a local means a subscriber removed between the null check and
            // the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
