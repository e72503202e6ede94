/*
 * Loads frequency records into an observable list for binding. The constructor creates an empty
 * collection and then starts an asynchronous load, which copies each record's id and detail into a
 * FerquencyInfo.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using TORBERA;


namespace TORBERA
{
    public class EmployeeViewModel
    {
        ObservableCollection<FerquencyInfo> employeeCollection;
        public ObservableCollection<FerquencyInfo> EmployeeCollection
        {
            get { return employeeCollection; }
            set
            {
                // Assigning a new collection raises no change notification. Items still arriving
                // from GenerateData are added to whichever collection the field holds at that
                // moment.
                employeeCollection = value;
            }
        }

        public EmployeeViewModel()
        {
            employeeCollection = new ObservableCollection<FerquencyInfo>();
            // GenerateData is async void, so the constructor returns before any data arrives.
            // Items appear later, one Add at a time.
            GenerateData();
        }
        private async void GenerateData()
        {

            List<Ferquency> data = await NetworkService.GetFrequency();
            data.ForEach((v) => {
                this.employeeCollection.Add(new FerquencyInfo
                {
                    ID = v.id,
                    Name = v.detail,
                });


            });
        }

    }
}
