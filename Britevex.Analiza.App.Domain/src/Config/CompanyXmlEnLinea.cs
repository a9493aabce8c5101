/*
 * Describes one company entry with its RFC, license and download folder, plus a selection flag
 * that raises PropertyChanged so a bound UI can react. The copy constructor duplicates all four
 * values.
 */
using System.ComponentModel;

namespace Britevex.Analiza.App.Domain.Config
{
    /// <summary>
    /// Represents a tax id configured serialized in the Britevex XML en Línea
    /// </summary>
    public class CompanyXmlEnLinea : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for IsSelected, written only through the setter so every change is
        /// announced.
        /// </summary>
        private bool _isSelected;

        /// <summary>
        /// Tax id
        /// </summary>
        public string RFC { get; set; }

        /// <summary>
        /// Tenant id set to download the cfdis and anexo24
        /// </summary>
        public string LicenseId { get; set; }

        /// <summary>
        /// XML Downloaded folder path set to download the cfdis and anexo24
        /// </summary>
        public string RutaDescargados { get; set; }

        /// <summary>
        /// Determines if the company have selected to their process of XML downloaded when app is exected it be
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // Skipping equal values means that setting the same state again raises no event,
                // which avoids redundant UI refreshes.
                if (_isSelected != value)
                {
                    // The field is updated before notifying, so handlers that read IsSelected see
                    // the new value.
                    _isSelected = value;
                    OnPropertyChanged(nameof(IsSelected));
                }
            }
        }

        /// <summary>
        /// Creates a new instance of this class
        /// </summary>
        public CompanyXmlEnLinea()
        {
        }

        /// <summary>
        /// Creates a new instance of this class using another instance
        /// an assign propertu values
        /// </summary>
        /// <param name="originalCompany"></param>
        /// <exception cref="ArgumentNullException"></exception>
        public CompanyXmlEnLinea(CompanyXmlEnLinea originalCompany)
        {
            // A null source throws ArgumentNullException instead of producing an empty copy.
            if (originalCompany == null)
            {
                throw new ArgumentNullException(nameof(originalCompany));
            }

            this.RFC = originalCompany.RFC;
            this.LicenseId = originalCompany.LicenseId;
            this.RutaDescargados = originalCompany.RutaDescargados; ;
            // Assigned through the property, but inside the constructor no handler can be
            // subscribed yet, so no notification reaches anyone.
            this.IsSelected = originalCompany.IsSelected;
        }

        /// <summary>
        /// Event to notify when a property has changed of this class
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// When property changed, call the event
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
