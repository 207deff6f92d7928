/*
 * Keeps a registry of product lines keyed by board number and builds it once, on first lookup,
 * from four entries. Get scans that list and returns the first line whose board number matches, or
 * null. So NV_BOARD_NUMBER and NVLT_BOARD_NUMBER, which are not in the list, return null. Both NX
 * board numbers map to separate objects that share the name "NX". Each line searches its own
 * transmitter model list, which is created empty on first access, by model code.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace sheep.src
{
    public class ProductLine
    {
        public static int NX_BOARD_NUMBER = 154;
        public static int NX_BOARD_NUMBER_2 = 160;
        public static int NV_BOARD_NUMBER = 156;
        public static int VS_BOARD_NUMBER = 83;
        public static int NVLT_BOARD_NUMBER = 339;
        public static int NXC_BOARD_NUMBER = 161;

        /// <summary>
        /// Null until GetProductLines first runs; after that it is shared by every lookup.
        /// </summary>
        static private List<ProductLine> productLines;

        private int boardNumber;
        private string name;
        private List<TransmitterModel> transmitterModels;

        public ProductLine(int boardNumber, string name)
        {
            this.boardNumber = boardNumber;
            this.name = name;
            CreateTransmitterModels();
        }

        public int GetBoardNumber()
        {
            return boardNumber;
        }

        public string GetName()
        {
            return name;
        }

        /// <summary>
        /// Linear search that returns the first match, or null when no line has the board number.
        /// </summary>
        public static ProductLine Get(int boardNumber)
        {
            foreach ( ProductLine productLine in GetProductLines() )
            {
                if (productLine.GetBoardNumber() == boardNumber )
                {
                    return productLine;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null when no model in this line has the given code.
        /// </summary>
        public TransmitterModel GetTransmitterModel(int modelCode)
        {
            foreach (TransmitterModel transmitterModel in GetTransmitterModels())
            {
                if (transmitterModel.GetModelCode() == modelCode)
                {
                    return transmitterModel;
                }
            }
            return null;
        }

        protected void CreateTransmitterModels()
        {
        }

        /// <summary>
        /// Creates the list on first use, so callers never receive null.
        /// </summary>
        protected List<TransmitterModel> GetTransmitterModels()
        {
            if ( transmitterModels == null )
            {
                transmitterModels = new List<TransmitterModel>();
            }
            return transmitterModels;
        }

        /// <summary>
        /// The list is built only once; later calls return the same instances.
        /// </summary>
        private static List<ProductLine> GetProductLines()
        {
            if (productLines == null)
            {
                productLines = new List<ProductLine>
                {
                    new ProductLine(NX_BOARD_NUMBER, "NX"),
                    new ProductLine(NX_BOARD_NUMBER_2, "NX"),
                    new ProductLine(VS_BOARD_NUMBER, "VS"),
                    new ProductLine(NXC_BOARD_NUMBER, "NXC")
                };
            }
            return productLines;
        }

        /// <summary>
        /// The name alone, so both NX board numbers print the same text.
        /// </summary>
        public override string ToString()
        {
            return GetName();
        }
    }
}
