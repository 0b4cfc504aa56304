/*
 * Builds 100 sample customers with Age 1 to 100, names "Customer 1" to "Customer 100", and JobCode
 * 1001 to 1100.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RowDragDrop
{
    public class Customer
    {
        public int Age { get; set; }

        public int? JobCode { get; set; }

        public string Name { get; set; }

        public static IList<Customer> GetAll()
        {
            return Enumerable.Range(1, 100).Select
                (
                   index => new Customer() { Age = index, Name = "Customer " + index, JobCode = 1000 + index }
                ).ToList();
        }

        public override string ToString()
        {
            return string.Format("Name: {0}, Age: {1}, JobCode: {2}", Name, Age, JobCode);
        }
    }
}
