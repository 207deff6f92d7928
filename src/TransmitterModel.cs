/*
 * Pairs a product line with a model number string and a numeric code that
 * ProductLine.GetTransmitterModel matches on. All values are fixed at construction. ToString joins
 * the line name and model number with no separator, so line "VS" with model number "10" prints
 * "VS10". IsThreeQuarterPowerModel returns false for every model.
 */
using System;
using System.Net.Sockets;

namespace sheep.src
{
    public class TransmitterModel
    {
        private ProductLine productLine;
        private string modelNumber;
        private int modelCode;

        public TransmitterModel(ProductLine productLine, string modelNumber, int modelCode)
        {
            this.productLine = productLine;
            this.modelNumber = modelNumber;
            this.modelCode = modelCode;
        }

        public ProductLine GetProductLine()
        {
            return productLine;
        }

        public string GetModelNumber()
        {
            return modelNumber;
        }

        public int GetModelCode()
        {
            return modelCode;
        }

        public Boolean IsThreeQuarterPowerModel()
        {
            return false;
        }

        public override string ToString()
        {
            return productLine.ToString() + GetModelNumber();
        }
    }
}
