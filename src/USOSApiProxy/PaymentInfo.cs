using System;

namespace USOSApiProxy
{
    /// <summary>
    /// One entry of the user's account: a positive KWOTA is a charge, a negative one a deposit;
    /// ROZLICZONA_W_ID and Z_ROZLICZENIA_ID link entries settled against each other.
    /// </summary>
    public class PaymentInfo
    {
        public int ID { get; set; }
        public DateTime DATA_TRANS { get; set; }
        public decimal? KWOTA { get; set; }
        public string OPIS { get; set; }
        public string STATUS { get; set; }
        public string CDYD_KOD { get; set; }
        public int? ROZLICZONA_W_ID { get; set; }
        public int? Z_ROZLICZENIA_ID { get; set; }
        public object Tag { get; set; }
    }
}
