/*
 * Data shape for one appointment, with nested type, user and officer objects.
 * AppointmentTypeViewModels holds only an id and a name.
 */
using System;

namespace SupervisionMobile.ViewModel
{
    public class AppointmentViewModel
    {
        public int ID { get; set; }
        public DateTime AppointmentDate { get; set; }

        public string Description { get; set; }

        public string TextToRead { get; set; }

        public DateTime CreateDate { get; set; }

        public int CreatedBy { get; set; }

        public AppointmentTypeViewModels AppointmentTypes { get; set; }
        public UserViewModel User { get; set; }

        public OfficeViewModel Officer { get; set; }

        public string color { get; set; }

        public string Status { get; set; }
    }

    public class AppointmentTypeViewModels
    {

        public int ID { get; set; }
        public string AppointmentName { get; set; }
    }
}
