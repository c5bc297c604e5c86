// Stand-in for the suite's Sage.PL.Handel.BusinessLayer.DTO.Report: declarations that the first commit uses.

namespace Sage.PL.Handel.BusinessLayer.DTO.Report
{

}
