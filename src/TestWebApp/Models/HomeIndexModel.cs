/*
 * Holds one string message that a controller sets and a view reads.
 */
namespace dradaro.QMVC.TestWebApp.Models
{
    public class HomeIndexModel
    {
        private string printMSG;

        public string PrintMSG
        {
            get { return printMSG; }
            set { printMSG = value; }
        }
    }

}
